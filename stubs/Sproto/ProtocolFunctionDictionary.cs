// Stand-in for the sproto C# runtime's ProtocolFunctionDictionary: the protocol tags with their request
// and response message types, as the generated Protocol class registers them.
using System;
using System.Collections.Generic;

namespace Sproto
{
    public class ProtocolFunctionDictionary
    {
        public delegate SprotoTypeBase typeFunc(byte[] data);

        public class MetaInfo
        {
            public Type ProtocolType;
            public KeyValuePair<Type, typeFunc> Request;
            public KeyValuePair<Type, typeFunc>? Response;
        }

        private readonly Dictionary<int, MetaInfo> MetaDictionary = new Dictionary<int, MetaInfo>();
        private readonly Dictionary<Type, int> ProtocolDictionary = new Dictionary<Type, int>();

        private MetaInfo get_meta(int tag)
        {
            MetaInfo meta;
            if (!MetaDictionary.TryGetValue(tag, out meta))
            {
                meta = new MetaInfo();
                MetaDictionary.Add(tag, meta);
            }
            return meta;
        }

        private static typeFunc gen_func<T>() where T : SprotoTypeBase, new()
        {
            return delegate (byte[] data)
            {
                T obj = new T();
                obj.init(data);
                return obj;
            };
        }

        public void SetProtocol<T>(int tag)
        {
            get_meta(tag).ProtocolType = typeof(T);
            ProtocolDictionary[typeof(T)] = tag;
        }

        public void SetRequest<T>(int tag) where T : SprotoTypeBase, new()
        {
            get_meta(tag).Request = new KeyValuePair<Type, typeFunc>(typeof(T), gen_func<T>());
        }

        public void SetResponse<T>(int tag) where T : SprotoTypeBase, new()
        {
            get_meta(tag).Response = new KeyValuePair<Type, typeFunc>(typeof(T), gen_func<T>());
        }

        // a tag whose request or response carries no message
        public void SetRequest(int tag)
        {
            get_meta(tag).Request = new KeyValuePair<Type, typeFunc>(null, null);
        }

        public void SetResponse(int tag)
        {
            get_meta(tag).Response = new KeyValuePair<Type, typeFunc>(null, null);
        }

        public bool ContainTag(int tag)
        {
            return MetaDictionary.ContainsKey(tag);
        }

        public MetaInfo this[int tag]
        {
            get
            {
                MetaInfo meta;
                MetaDictionary.TryGetValue(tag, out meta);
                return meta;
            }
        }

        public int this[Type protocolType]
        {
            get { return ProtocolDictionary[protocolType]; }
        }

        // unknown tags throw KeyNotFoundException, which the callers catch
        public SprotoTypeBase GenRequest(int tag, byte[] data)
        {
            typeFunc func = MetaDictionary[tag].Request.Value;
            if (func == null) throw new KeyNotFoundException("no request type for protocol " + tag);
            return func(data);
        }

        public SprotoTypeBase GenResponse(int tag, byte[] data)
        {
            KeyValuePair<Type, typeFunc>? response = MetaDictionary[tag].Response;
            if (!response.HasValue || response.Value.Value == null)
                throw new KeyNotFoundException("no response type for protocol " + tag);
            return response.Value.Value(data);
        }
    }
}
