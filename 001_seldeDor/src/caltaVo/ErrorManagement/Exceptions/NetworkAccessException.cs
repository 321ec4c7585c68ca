/*
 * API exception subtype for network access failures, told apart only by its type; all three
 * constructors forward to the base class.
 */
using System;

namespace caltaVo.ErrorManagement.Exceptions
{
    public class NetworkAccessException:AbstractZalnolixAPIException
    {
        public NetworkAccessException() : base()
        {
        }

        public NetworkAccessException(string message) : base(message)
        {
        }

        public NetworkAccessException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
