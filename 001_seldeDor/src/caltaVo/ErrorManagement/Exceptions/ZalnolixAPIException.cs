/*
 * General API exception subtype with no extra members; its constructors pass through to
 * AbstractZalnolixAPIException, so callers can catch either type.
 */
using seldeDor.ErrorManagment;
using System;
using System.Runtime.CompilerServices;

namespace caltaVo.ErrorManagement.Exceptions
{
    public class ZalnolixAPIException : AbstractZalnolixAPIException
    {
        public ZalnolixAPIException(string message) : base(message)
        {
           
        }

        public ZalnolixAPIException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ZalnolixAPIException()
        {
        }
    }
}
