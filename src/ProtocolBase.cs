/*
 * Gives every derived protocol object its own ProtocolFunctionDictionary, created with the object
 * and exposed read-only through Protocol.
 */
using UnityEngine;

namespace Sproto
{
    public abstract class ProtocolBase
    {
        private ProtocolFunctionDictionary _Protocol = new ProtocolFunctionDictionary();
        protected ProtocolBase()
        {
        }

        public ProtocolFunctionDictionary Protocol
        {
            get { return _Protocol; }
        }
    }
}
