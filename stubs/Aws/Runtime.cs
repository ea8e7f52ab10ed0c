// Stand-in for the AWS SDK for Unity: callback result and error types.
using System;

namespace Amazon.Runtime
{
    public class AmazonServiceException : Exception
    {
        public AmazonServiceException(string message, Exception innerException = null) : base(message, innerException) { }
    }

    public class AmazonServiceResult<TRequest, TResponse>
    {
        public TRequest Request { get; }
        public TResponse Response { get; }
        public Exception Exception { get; }

        public AmazonServiceResult(TRequest request, TResponse response, Exception exception)
        {
            Request = request;
            Response = response;
            Exception = exception;
        }
    }

    public class AmazonDynamoDBResult<T>
    {
        public T Result { get; }
        public Exception Exception { get; }

        public AmazonDynamoDBResult(T result, Exception exception)
        {
            Result = result;
            Exception = exception;
        }
    }
}
