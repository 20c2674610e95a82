/*
 * Sealed internal exception that carries only a message passed to Exception.
 */
using System;

namespace Modio.Exceptions
{
    internal sealed class HttpResponseException : Exception
    {
        public HttpResponseException(string message) : base(message)
        {
        }
    }
}
