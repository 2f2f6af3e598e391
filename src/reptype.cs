/*
 * Defines the stat container with a nested Tower message, plus the Package header, both built on
 * the presence-bitmap pattern of SprotoTypeBase. Setters set a has_field bit, encode writes only
 * marked fields, and decode sends known tags through the setters while skipping the rest. stat
 * itself has no fields, so it encodes empty and prints "{}". Package numbers its wire tags from 0,
 * so each tag equals its presence bit, and it does not override ToString.
 */
namespace SprotoType
{
    /// <summary>
    /// Its own instances carry no data; the nested Tower is the message with content.
    /// </summary>
    public class stat : Sproto.SprotoTypeBase {
        private static int max_field_count = 0;

        public stat() : base(max_field_count) {}
        public stat(byte[] buffer) : base(max_field_count, buffer) { decode (); }

        /// <summary>
        /// Every tag takes the default branch, so the loop just consumes the buffer until read_tag
        /// returns -1.
        /// </summary>
        protected override void decode() {
            int tag = -1;

            while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                default:
                            deserialize.read_unknow_data();
                    break;
                    }
            }
        }

        public override int encode (Sproto.SprotoStream stream) {
            serialize.open (stream);



            return serialize.close();
        }

        public override string ToString() {
            string ret = "{";

            ret += "}";
            return ret;
        }

        /// <summary>
        /// Three integers: id (tag 1), count (tag 2) and tech_level (tag 3), at presence bits 0 to
        /// 2. It is a separate type from rep.Tower, whose tag 2 is level.
        /// </summary>
        public class Tower : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 4;

            public Tower() : base(max_field_count) {}
            public Tower(byte[] buffer) : base(max_field_count, buffer) { decode (); }

            private long _id;
            public long id
            {
            set
            {
                has_field.set_field(0, true);
                _id = value;
                }
            get {
                return _id;
            }
            }
            public bool HasId
            {
                get { return has_field.has_field(0); }
            }
            private long _count;
            public long count
            {
            set
            {
                has_field.set_field(1, true);
                _count = value;
                }
            get {
                return _count;
            }
            }
            public bool HasCount
            {
                get { return has_field.has_field(1); }
            }
            private long _tech_level;
            public long tech_level
            {
            set
            {
                has_field.set_field(2, true);
                _tech_level = value;
                }
            get {
                return _tech_level;
            }
            }
            public bool HasTech_level
            {
                get { return has_field.has_field(2); }
            }

            /// <summary>
            /// Assigns id, count and tech_level for tags 1 to 3 through the setters. A repeated tag
            /// keeps the last value, and other tags are dropped.
            /// </summary>
            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        id = deserialize.read_integer();
                break;
                case 2:
                        count = deserialize.read_integer();
                break;
                case 3:
                        tech_level = deserialize.read_integer();
                break;
                default:
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            /// <summary>
            /// Writes only marked fields in tag order. With id 5 and tech_level 2 set, tags 1 and 3
            /// are emitted and count is absent.
            /// </summary>
            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer (id, 1);
                }

                if (has_field.has_field(1)) {
                    serialize.write_integer (count, 2);
                }

                if (has_field.has_field(2)) {
                    serialize.write_integer (tech_level, 3);
                }


                return serialize.close();
            }

            /// <summary>
            /// The same example gives "{id:5;tech_level:2;}".
            /// </summary>
            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "id:" + id.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    ret = ret + "count:" + count.ToString() + ";";
                }
                if (has_field.has_field(2))
                {
                    ret = ret + "tech_level:" + tech_level.ToString() + ";";
                }

                ret += "}";
                return ret;
            }
        }
    }
}

namespace SprotoType
{
    /// <summary>
    /// Two integers, type and session, carried on wire tags 0 and 1; unlike the other messages, bit
    /// index and tag are the same number.
    /// </summary>
    public class Package : Sproto.SprotoTypeBase {
        private static int max_field_count = 2;

        public Package() : base(max_field_count) {}
        public Package(byte[] buffer) : base(max_field_count, buffer) { decode (); }

        private long _type;
        public long type
        {
        set
        {
            has_field.set_field(0, true);
            _type = value;
            }
        get {
            return _type;
        }
        }
        public bool HasType
        {
            get { return has_field.has_field(0); }
        }
        private long _session;
        public long session
        {
        set
        {
            has_field.set_field(1, true);
            _session = value;
            }
        get {
            return _session;
        }
        }
        public bool HasSession
        {
            get { return has_field.has_field(1); }
        }

        /// <summary>
        /// Tag 0 is a real field here, not skipped: it sets type, tag 1 sets session, and any other
        /// tag is skipped.
        /// </summary>
        protected override void decode() {
            int tag = -1;

            while (-1 != (tag = deserialize.read_tag())) {
                switch (tag) {
            case 0:
                    type = deserialize.read_integer();
            break;
            case 1:
                    session = deserialize.read_integer();
            break;
            default:
                    deserialize.read_unknow_data();
            break;
                }
            }
        }

        /// <summary>
        /// With only session = 7 set, just the tag 1 write runs and type is absent from the output,
        /// so HasType is false after decoding it.
        /// </summary>
        public override int encode (Sproto.SprotoStream stream) {
            serialize.open (stream);
            if (has_field.has_field(0)) {
                serialize.write_integer (type, 0);
            }

            if (has_field.has_field(1)) {
                serialize.write_integer (session, 1);
            }


            return serialize.close();
        }
    }
}
