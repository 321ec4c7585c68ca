/*
 * Abstract base for the API exception types; it adds no members and forwards the three standard
 * constructors to Exception.
 */
using seldeDor.ErrorManagment;
using seldeDor.FileSystemManagement;
using System;
using Xamarin.Essentials;

namespace caltaVo.ErrorManagement.Exceptions
{
    public abstract class AbstractZalnolixAPIException : Exception
    {
        public AbstractZalnolixAPIException(string message) : base(message)
        {

        }

        public AbstractZalnolixAPIException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public AbstractZalnolixAPIException()
        {
        }
    }
}
