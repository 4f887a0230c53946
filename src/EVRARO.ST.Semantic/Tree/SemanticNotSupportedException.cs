/*
 * Signals an unsupported semantic operation; the parameterless constructor passes a fixed default
 * message to the message constructor.
 */
using System;
using EVRARO.ST.Semantic.Model;

namespace EVRARO.ST.Semantic.Tree
{
    public class SemanticNotSupportedException : NotSupportedException
    {
        #region Constructors: public

        public SemanticNotSupportedException()
            : this("Operation not supported")
        {
        }

        public SemanticNotSupportedException(string message)
            : base(message)
        {
        }

        #endregion
    }
}
