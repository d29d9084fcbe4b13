using System;
using System.Runtime.Serialization;

namespace Fenleria.Shared.Tokens.Exceptions
{
    /// <summary>
    /// Defines the Graph scopes not found exception.
    /// </summary>
    /// <seealso cref="System.Exception" />
    [Serializable]
    public class GraphScopesNotFoundException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphScopesNotFoundException" /> class.
        /// </summary>
        public GraphScopesNotFoundException()
          : base("Could not find any scopes or roles for the given token")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphScopesNotFoundException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public GraphScopesNotFoundException(string message)
          : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphScopesNotFoundException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public GraphScopesNotFoundException(string message, Exception innerException)
          : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphScopesNotFoundException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext" /> that contains contextual information about the source or destination.</param>
        protected GraphScopesNotFoundException(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }
    }
}
