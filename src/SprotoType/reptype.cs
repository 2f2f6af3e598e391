/*
 * Declares the message shapes nested in rep, each a SprotoTypeBase subclass that maps typed
 * properties to tagged sproto fields. Every setter marks a presence bit in the inherited has_field
 * before storing its value. Encode, decode and ToString all consult that bit, so only assigned
 * fields are written or printed. Constructing from a byte array runs decode at once: it pulls tags
 * from deserialize until read_tag returns -1, routes known tags through the setters and skips the
 * rest with read_unknow_data. Input, PvpInput and Hero hold lists of nested messages, written with
 * write_obj and read with read_obj_list.
 */
using System.Collections.Generic;

namespace SprotoType
{
    /// <summary>
    /// Owns no fields and acts as the outer name for the nested message classes; references written
    /// as rep.OneInput or rep.PvpOneInput resolve to the classes below.
    /// </summary>
    public class rep : Sproto.SprotoTypeBase {
        private static int max_field_count = 0;

        public rep() : base(max_field_count) {}
        /// <summary>
        /// decode runs inside the constructor, so the buffer has already been read through by the
        /// time the object is returned.
        /// </summary>
        public rep(byte[] buffer) : base(max_field_count, buffer) { decode (); }

        /// <summary>
        /// With no case labels, every tag reaches the default branch and is skipped, so any buffer
        /// the loop can walk decodes to an empty rep.
        /// </summary>
        protected override void decode() {
            int tag = -1;

            // The assignment inside the condition fetches the next tag and tests it for the -1 end
            // marker in one step. Each branch reads that tag's value, either into a property or
            // through read_unknow_data, before the loop asks for the next tag.
            while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                default:
                            deserialize.read_unknow_data();
                    break;
                    }
            }
        }

        /// <summary>
        /// Opens the serializer and closes it with nothing written in between, so an encoded rep
        /// carries no fields; the int result is whatever close reports.
        /// </summary>
        public override int encode (Sproto.SprotoStream stream) {
            serialize.open (stream);



            return serialize.close();
        }

        /// <summary>
        /// Always returns "{}" because there are no fields to list.
        /// </summary>
        public override string ToString() {
            string ret = "{";

            ret += "}";
            return ret;
        }

        /// <summary>
        /// Message with id on wire tag 1 and level on wire tag 2. Each property's presence bit is
        /// its tag minus one, so id is bit 0 and level is bit 1.
        /// </summary>
        public class Prop : Sproto.SprotoTypeBase
        {
            /// <summary>
            /// Shared by every Prop through the static field and handed to both base constructors.
            /// </summary>
            private static int max_field_count = 3;

            /// <summary>
            /// The parameterless constructor leaves every presence bit clear, so a new Prop encodes
            /// to no fields until a setter runs; the buffer constructor decodes on the spot.
            /// </summary>
            public Prop() : base(max_field_count) {}
            public Prop(byte[] buffer) : base(max_field_count, buffer) { decode (); }

            /// <summary>
            /// Reads as 0 until assigned, and HasId stays false until then; that flag is how a
            /// default 0 is told apart from a transmitted 0.
            /// </summary>
            private long _id;
            public long id
            {
            // The bit is set before the value is stored and is never cleared here, so once
            // assigned, id is encoded and printed on every later call.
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
            private long _level;
            public long level
            {
            set
            {
                has_field.set_field(1, true);
                _level = value;
                }
            get {
                return _level;
            }
            }
            public bool HasLevel
            {
                get { return has_field.has_field(1); }
            }

            /// <summary>
            /// Tag 1 goes to id and tag 2 goes to level through the setters, which also mark them
            /// present. A tag seen twice keeps the later value, and tags outside 1 to 2 are
            /// skipped.
            /// </summary>
            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        id = deserialize.read_integer();
                break;
                case 2:
                        level = deserialize.read_integer();
                break;
                default:
                        // Unknown tags are consumed and dropped, so their values do not survive a
                        // decode followed by a re-encode.
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            /// <summary>
            /// Writes present fields in tag order. A Prop with only level = 5 emits tag 2 alone,
            /// and decoding that output gives HasId false and HasLevel true.
            /// </summary>
            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                // The bit index (0) and the wire tag (1) differ by one; a new field must keep both
                // numbers aligned in the setter, decode and encode.
                if (has_field.has_field(0)) {
                    serialize.write_integer (id, 1);
                }

                if (has_field.has_field(1)) {
                    serialize.write_integer (level, 2);
                }


                return serialize.close();
            }

            /// <summary>
            /// Lists present fields as name:value; in declaration order, so id 3 and level 7 give
            /// "{id:3;level:7;}" and an untouched Prop gives "{}".
            /// </summary>
            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "id:" + id.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    ret = ret + "level:" + level.ToString() + ";";
                }

                ret += "}";
                return ret;
            }
        }

        /// <summary>
        /// Six integer scores on wire tags 1 to 6, each with presence bit tag minus one, running
        /// from star_score at bit 0 to hero_life at bit 5.
        /// </summary>
        public class DetailScore : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 7;

            public DetailScore() : base(max_field_count) {}
            public DetailScore(byte[] buffer) : base(max_field_count, buffer) { decode (); }

            /// <summary>
            /// Every property in this class follows the same setter rule: assigning sets its bit,
            /// so each Has property reports assignment, not a nonzero value.
            /// </summary>
            private long _star_score;
            public long star_score
            {
            set
            {
                has_field.set_field(0, true);
                _star_score = value;
                }
            get {
                return _star_score;
            }
            }
            /// <summary>
            /// True once star_score has been assigned, by a setter call or by decode, even if the
            /// value is 0.
            /// </summary>
            public bool HasStar_score
            {
                get { return has_field.has_field(0); }
            }
            private long _time_score;
            public long time_score
            {
            set
            {
                has_field.set_field(1, true);
                _time_score = value;
                }
            get {
                return _time_score;
            }
            }
            public bool HasTime_score
            {
                get { return has_field.has_field(1); }
            }
            private long _kill_score;
            public long kill_score
            {
            set
            {
                has_field.set_field(2, true);
                _kill_score = value;
                }
            get {
                return _kill_score;
            }
            }
            public bool HasKill_score
            {
                get { return has_field.has_field(2); }
            }
            private long _gold_score;
            public long gold_score
            {
            set
            {
                has_field.set_field(3, true);
                _gold_score = value;
                }
            get {
                return _gold_score;
            }
            }
            public bool HasGold_score
            {
                get { return has_field.has_field(3); }
            }
            private long _build_score;
            public long build_score
            {
            set
            {
                has_field.set_field(4, true);
                _build_score = value;
                }
            get {
                return _build_score;
            }
            }
            public bool HasBuild_score
            {
                get { return has_field.has_field(4); }
            }
            private long _hero_life;
            public long hero_life
            {
            set
            {
                has_field.set_field(5, true);
                _hero_life = value;
                }
            get {
                return _hero_life;
            }
            }
            public bool HasHero_life
            {
                get { return has_field.has_field(5); }
            }

            /// <summary>
            /// Each tag from 1 to 6 feeds the matching setter. Tag 0, tag 7 or any higher tag falls
            /// to the default branch and is skipped without failing the decode.
            /// </summary>
            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        star_score = deserialize.read_integer();
                break;
                case 2:
                        time_score = deserialize.read_integer();
                break;
                case 3:
                        kill_score = deserialize.read_integer();
                break;
                case 4:
                        gold_score = deserialize.read_integer();
                break;
                case 5:
                        build_score = deserialize.read_integer();
                break;
                case 6:
                        hero_life = deserialize.read_integer();
                break;
                default:
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            /// <summary>
            /// Only marked fields reach the wire. With star_score = 10 and hero_life = 2 set, the
            /// tag 1 and tag 6 writes run and the four other checks are skipped.
            /// </summary>
            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer (star_score, 1);
                }

                if (has_field.has_field(1)) {
                    serialize.write_integer (time_score, 2);
                }

                if (has_field.has_field(2)) {
                    serialize.write_integer (kill_score, 3);
                }

                if (has_field.has_field(3)) {
                    serialize.write_integer (gold_score, 4);
                }

                if (has_field.has_field(4)) {
                    serialize.write_integer (build_score, 5);
                }

                if (has_field.has_field(5)) {
                    serialize.write_integer (hero_life, 6);
                }


                return serialize.close();
            }

            /// <summary>
            /// For the same example this returns "{star_score:10;hero_life:2;}"; output order
            /// follows these checks, not the order in which values were assigned.
            /// </summary>
            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "star_score:" + star_score.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    ret = ret + "time_score:" + time_score.ToString() + ";";
                }
                if (has_field.has_field(2))
                {
                    ret = ret + "kill_score:" + kill_score.ToString() + ";";
                }
                if (has_field.has_field(3))
                {
                    ret = ret + "gold_score:" + gold_score.ToString() + ";";
                }
                if (has_field.has_field(4))
                {
                    ret = ret + "build_score:" + build_score.ToString() + ";";
                }
                if (has_field.has_field(5))
                {
                    ret = ret + "hero_life:" + hero_life.ToString() + ";";
                }

                ret += "}";
                return ret;
            }
        }

        /// <summary>
        /// Pairs a type value on wire tag 1 (bit 0) with a level on wire tag 2 (bit 1).
        /// </summary>
        public class Tech : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 3;

            public Tech() : base(max_field_count) {}
            /// <summary>
            /// Decodes immediately; fields absent from the buffer keep their Has flag false and
            /// their value 0.
            /// </summary>
            public Tech(byte[] buffer) : base(max_field_count, buffer) { decode (); }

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
            private long _level;
            public long level
            {
            set
            {
                has_field.set_field(1, true);
                _level = value;
                }
            get {
                return _level;
            }
            }
            public bool HasLevel
            {
                get { return has_field.has_field(1); }
            }

            /// <summary>
            /// Assigns type for tag 1 and level for tag 2 and skips anything else, so a buffer
            /// carrying only tag 2 leaves HasType false.
            /// </summary>
            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        type = deserialize.read_integer();
                break;
                case 2:
                        level = deserialize.read_integer();
                break;
                default:
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            /// <summary>
            /// A type of 0 that was explicitly assigned is still written, because the check looks
            /// at the presence bit rather than the value.
            /// </summary>
            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer (type, 1);
                }

                if (has_field.has_field(1)) {
                    serialize.write_integer (level, 2);
                }


                return serialize.close();
            }

            /// <summary>
            /// With type 4 and no level set, this returns "{type:4;}".
            /// </summary>
            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "type:" + type.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    ret = ret + "level:" + level.ToString() + ";";
                }

                ret += "}";
                return ret;
            }
        }

        /// <summary>
        /// Carries id on wire tag 1 and level on wire tag 2. It shares its simple name with
        /// stat.Tower, whose tag 2 is count, so bytes from a stat.Tower decoded as this type would
        /// put count into level and skip tech_level.
        /// </summary>
        public class Tower : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 3;

            public Tower() : base(max_field_count) {}
            /// <summary>
            /// Decodes immediately; fields absent from the buffer keep their Has flag false and
            /// their value 0.
            /// </summary>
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
            private long _level;
            public long level
            {
            set
            {
                has_field.set_field(1, true);
                _level = value;
                }
            get {
                return _level;
            }
            }
            public bool HasLevel
            {
                get { return has_field.has_field(1); }
            }

            /// <summary>
            /// Routes tag 1 to id and tag 2 to level; a duplicate tag overwrites the earlier value
            /// through the setter.
            /// </summary>
            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        id = deserialize.read_integer();
                break;
                case 2:
                        level = deserialize.read_integer();
                break;
                default:
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            /// <summary>
            /// Emits id and then level, each only when its bit is set; an untouched Tower writes no
            /// fields.
            /// </summary>
            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer (id, 1);
                }

                if (has_field.has_field(1)) {
                    serialize.write_integer (level, 2);
                }


                return serialize.close();
            }

            /// <summary>
            /// Id 2 with level 3 prints "{id:2;level:3;}".
            /// </summary>
            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "id:" + id.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    ret = ret + "level:" + level.ToString() + ";";
                }

                ret += "}";
                return ret;
            }
        }

        /// <summary>
        /// Pairs a type value (tag 1, bit 0) with a list of integer arguments (tag 2, bit 1).
        /// </summary>
        public class OneInput : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 3;

            public OneInput() : base(max_field_count) {}
            /// <summary>
            /// args stays null until tag 2 is decoded or a list is assigned.
            /// </summary>
            public OneInput(byte[] buffer) : base(max_field_count, buffer) { decode (); }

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
            /// <summary>
            /// Holds the caller's list reference as given, so later edits to that list are seen by
            /// encode and ToString.
            /// </summary>
            private System.Collections.Generic.List<long> _args;
            public System.Collections.Generic.List<long> args
            {
            // The bit is set even when null is assigned. Once it is set, ToString enumerates the
            // list, so assign a list, possibly empty, rather than null.
            set
            {
                has_field.set_field(1, true);
                _args = value;
                }
            get {
                return _args;
            }
            }
            public bool HasArgs
            {
                get { return has_field.has_field(1); }
            }

            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        type = deserialize.read_integer();
                break;
                case 2:
                        // A repeated tag 2 replaces args with the newly read list rather than
                        // appending to it.
                        args = deserialize.read_integer_list();
                break;
                default:
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer (type, 1);
                }

                if (has_field.has_field(1)) {
                    // Passes the whole List<long> under tag 2 to the same write_integer name used
                    // for scalars.
                    serialize.write_integer (args, 2);
                }


                return serialize.close();
            }

            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "type:" + type.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    // List items are printed without an args label, each followed by ';'. Type 1
                    // with args [4, 7] gives "{type:1;4;7;}", and an empty list adds nothing.
                    foreach (var obj in args) {
                        ret = ret + obj.ToString() + ";";
                    }
                }

                ret += "}";
                return ret;
            }
        }

        /// <summary>
        /// One frame of inputs: frame_id on tag 1 and a list of OneInput messages on tag 2.
        /// </summary>
        public class Input : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 3;

            public Input() : base(max_field_count) {}
            /// <summary>
            /// When tag 2 is absent from the buffer, one_input stays null and HasOne_input is
            /// false, so check the flag before iterating.
            /// </summary>
            public Input(byte[] buffer) : base(max_field_count, buffer) { decode (); }

            private long _frame_id;
            public long frame_id
            {
            set
            {
                has_field.set_field(0, true);
                _frame_id = value;
                }
            get {
                return _frame_id;
            }
            }
            public bool HasFrame_id
            {
                get { return has_field.has_field(0); }
            }
            /// <summary>
            /// Stores the list reference as given, so the caller and this message share the same
            /// OneInput objects.
            /// </summary>
            private System.Collections.Generic.List<rep.OneInput> _one_input;
            public System.Collections.Generic.List<rep.OneInput> one_input
            {
            set
            {
                // Assigning marks bit 1 even for null; ToString then enumerates the list, so
                // assign a list, possibly empty, rather than null.
                has_field.set_field(1, true);
                _one_input = value;
                }
            get {
                return _one_input;
            }
            }
            public bool HasOne_input
            {
                get { return has_field.has_field(1); }
            }

            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        frame_id = deserialize.read_integer();
                break;
                case 2:
                        // Tag 2 is read as a list of nested OneInput messages via read_obj_list,
                        // not as integers; the generic argument must match the element type of
                        // one_input.
                        one_input = deserialize.read_obj_list<rep.OneInput>();
                break;
                default:
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer (frame_id, 1);
                }

                if (has_field.has_field(1)) {
                    // Nested messages go through write_obj, with the element type as the generic
                    // argument, mirroring read_obj_list in decode.
                    serialize.write_obj<rep.OneInput> (one_input, 2);
                }


                return serialize.close();
            }

            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "frame_id:" + frame_id.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    // Each element adds its own braces, so frame_id 9 with one OneInput of type 1
                    // prints "{frame_id:9;{type:1;};}".
                    foreach (var obj in one_input) {
                        ret = ret + obj.ToString() + ";";
                    }
                }

                ret += "}";
                return ret;
            }
        }

        /// <summary>
        /// Three integers on tags 1 to 3: playerId, level and heroNumber, at presence bits 0, 1 and
        /// 2.
        /// </summary>
        public class BindFriendInfo : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 4;

            public BindFriendInfo() : base(max_field_count) {}
            /// <summary>
            /// Decodes immediately; fields absent from the buffer keep their Has flag false and
            /// their value 0.
            /// </summary>
            public BindFriendInfo(byte[] buffer) : base(max_field_count, buffer) { decode (); }

            private long _playerId;
            public long playerId
            {
            set
            {
                has_field.set_field(0, true);
                _playerId = value;
                }
            get {
                return _playerId;
            }
            }
            public bool HasPlayerId
            {
                get { return has_field.has_field(0); }
            }
            private long _level;
            public long level
            {
            set
            {
                has_field.set_field(1, true);
                _level = value;
                }
            get {
                return _level;
            }
            }
            public bool HasLevel
            {
                get { return has_field.has_field(1); }
            }
            private long _heroNumber;
            public long heroNumber
            {
            set
            {
                has_field.set_field(2, true);
                _heroNumber = value;
                }
            get {
                return _heroNumber;
            }
            }
            public bool HasHeroNumber
            {
                get { return has_field.has_field(2); }
            }

            /// <summary>
            /// Tags 1, 2 and 3 feed playerId, level and heroNumber in turn. Other tags are skipped,
            /// so a buffer carrying extra tags still decodes.
            /// </summary>
            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        playerId = deserialize.read_integer();
                break;
                case 2:
                        level = deserialize.read_integer();
                break;
                case 3:
                        heroNumber = deserialize.read_integer();
                break;
                default:
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            /// <summary>
            /// Writes only marked fields, in tag order. With playerId 10 and heroNumber 4 set, tags
            /// 1 and 3 are emitted and tag 2 is absent.
            /// </summary>
            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer (playerId, 1);
                }

                if (has_field.has_field(1)) {
                    serialize.write_integer (level, 2);
                }

                if (has_field.has_field(2)) {
                    serialize.write_integer (heroNumber, 3);
                }


                return serialize.close();
            }

            /// <summary>
            /// The same example prints "{playerId:10;heroNumber:4;}".
            /// </summary>
            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "playerId:" + playerId.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    ret = ret + "level:" + level.ToString() + ";";
                }
                if (has_field.has_field(2))
                {
                    ret = ret + "heroNumber:" + heroNumber.ToString() + ";";
                }

                ret += "}";
                return ret;
            }
        }

        /// <summary>
        /// Three integers on tags 1 to 3: rewardType, rewardGrade and rewardStatus, at presence
        /// bits 0, 1 and 2.
        /// </summary>
        public class BindFriendRewardInfo : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 4;

            public BindFriendRewardInfo() : base(max_field_count) {}
            public BindFriendRewardInfo(byte[] buffer) : base(max_field_count, buffer) { decode (); }

            private long _rewardType;
            public long rewardType
            {
            set
            {
                has_field.set_field(0, true);
                _rewardType = value;
                }
            get {
                return _rewardType;
            }
            }
            public bool HasRewardType
            {
                get { return has_field.has_field(0); }
            }
            private long _rewardGrade;
            public long rewardGrade
            {
            set
            {
                has_field.set_field(1, true);
                _rewardGrade = value;
                }
            get {
                return _rewardGrade;
            }
            }
            public bool HasRewardGrade
            {
                get { return has_field.has_field(1); }
            }
            private long _rewardStatus;
            public long rewardStatus
            {
            set
            {
                has_field.set_field(2, true);
                _rewardStatus = value;
                }
            get {
                return _rewardStatus;
            }
            }
            public bool HasRewardStatus
            {
                get { return has_field.has_field(2); }
            }

            /// <summary>
            /// Assigns rewardType, rewardGrade and rewardStatus for tags 1, 2 and 3; each
            /// assignment also sets the matching Has flag.
            /// </summary>
            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        rewardType = deserialize.read_integer();
                break;
                case 2:
                        rewardGrade = deserialize.read_integer();
                break;
                case 3:
                        rewardStatus = deserialize.read_integer();
                break;
                default:
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            /// <summary>
            /// Explicitly set zeros are still emitted: rewardStatus = 0 produces a tag 3 write
            /// because only the presence bit is tested.
            /// </summary>
            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer (rewardType, 1);
                }

                if (has_field.has_field(1)) {
                    serialize.write_integer (rewardGrade, 2);
                }

                if (has_field.has_field(2)) {
                    serialize.write_integer (rewardStatus, 3);
                }


                return serialize.close();
            }

            /// <summary>
            /// rewardType 1 and rewardStatus 0 give "{rewardType:1;rewardStatus:0;}"; an unset
            /// rewardGrade is omitted rather than printed as 0.
            /// </summary>
            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "rewardType:" + rewardType.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    ret = ret + "rewardGrade:" + rewardGrade.ToString() + ";";
                }
                if (has_field.has_field(2))
                {
                    ret = ret + "rewardStatus:" + rewardStatus.ToString() + ";";
                }

                ret += "}";
                return ret;
            }
        }

        /// <summary>
        /// Four fields on tags 1 to 4: index, uid, type and a list of integer args, at presence
        /// bits 0 to 3.
        /// </summary>
        public class PvpOneInput : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 5;

            public PvpOneInput() : base(max_field_count) {}
            public PvpOneInput(byte[] buffer) : base(max_field_count, buffer) { decode (); }

            private long _index;
            public long index
            {
            set
            {
                has_field.set_field(0, true);
                _index = value;
                }
            get {
                return _index;
            }
            }
            public bool HasIndex
            {
                get { return has_field.has_field(0); }
            }
            private long _uid;
            public long uid
            {
            set
            {
                has_field.set_field(1, true);
                _uid = value;
                }
            get {
                return _uid;
            }
            }
            public bool HasUid
            {
                get { return has_field.has_field(1); }
            }
            /// <summary>
            /// Here type sits at bit 2 and tag 3, unlike OneInput, where type is bit 0 and tag 1.
            /// </summary>
            private long _type;
            public long type
            {
            set
            {
                has_field.set_field(2, true);
                _type = value;
                }
            get {
                return _type;
            }
            }
            public bool HasType
            {
                get { return has_field.has_field(2); }
            }
            /// <summary>
            /// Same reference and null rules as OneInput.args: the list is shared with the caller,
            /// and marking it present commits ToString to enumerating it.
            /// </summary>
            private System.Collections.Generic.List<long> _args;
            public System.Collections.Generic.List<long> args
            {
            set
            {
                has_field.set_field(3, true);
                _args = value;
                }
            get {
                return _args;
            }
            }
            public bool HasArgs
            {
                get { return has_field.has_field(3); }
            }

            /// <summary>
            /// Tags 1 to 3 are scalars read with read_integer; only tag 4 uses read_integer_list.
            /// </summary>
            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        index = deserialize.read_integer();
                break;
                case 2:
                        uid = deserialize.read_integer();
                break;
                case 3:
                        type = deserialize.read_integer();
                break;
                case 4:
                        // A repeated tag 4 replaces args wholesale.
                        args = deserialize.read_integer_list();
                break;
                default:
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            /// <summary>
            /// Writes index, uid, type and then args, each guarded by its own bit; an explicitly
            /// set index of 0 is still written.
            /// </summary>
            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer (index, 1);
                }

                if (has_field.has_field(1)) {
                    serialize.write_integer (uid, 2);
                }

                if (has_field.has_field(2)) {
                    serialize.write_integer (type, 3);
                }

                if (has_field.has_field(3)) {
                    serialize.write_integer (args, 4);
                }


                return serialize.close();
            }

            /// <summary>
            /// Only the args items lack labels: index 0, uid 42 and args [5], with type unset, give
            /// "{index:0;uid:42;5;}".
            /// </summary>
            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "index:" + index.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    ret = ret + "uid:" + uid.ToString() + ";";
                }
                if (has_field.has_field(2))
                {
                    ret = ret + "type:" + type.ToString() + ";";
                }
                if (has_field.has_field(3))
                {
                    foreach (var obj in args) {
                        ret = ret + obj.ToString() + ";";
                    }
                }

                ret += "}";
                return ret;
            }
        }

        /// <summary>
        /// One frame of PvP inputs: frame_id on tag 1 and a list of PvpOneInput messages on tag 2,
        /// laid out like Input.
        /// </summary>
        public class PvpInput : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 3;

            public PvpInput() : base(max_field_count) {}
            /// <summary>
            /// If tag 2 is absent, one_input stays null with HasOne_input false.
            /// </summary>
            public PvpInput(byte[] buffer) : base(max_field_count, buffer) { decode (); }

            private long _frame_id;
            public long frame_id
            {
            set
            {
                has_field.set_field(0, true);
                _frame_id = value;
                }
            get {
                return _frame_id;
            }
            }
            public bool HasFrame_id
            {
                get { return has_field.has_field(0); }
            }
            /// <summary>
            /// Stores the list reference as given; the PvpOneInput objects are shared with the
            /// caller.
            /// </summary>
            private System.Collections.Generic.List<rep.PvpOneInput> _one_input;
            public System.Collections.Generic.List<rep.PvpOneInput> one_input
            {
            set
            {
                // Marks bit 1 even for null, after which ToString enumerates the list.
                has_field.set_field(1, true);
                _one_input = value;
                }
            get {
                return _one_input;
            }
            }
            public bool HasOne_input
            {
                get { return has_field.has_field(1); }
            }

            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        frame_id = deserialize.read_integer();
                break;
                case 2:
                        // Reads tag 2 as a list of nested PvpOneInput messages; this generic
                        // argument and the one in encode must name the same type.
                        one_input = deserialize.read_obj_list<rep.PvpOneInput>();
                break;
                default:
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer (frame_id, 1);
                }

                if (has_field.has_field(1)) {
                    // write_obj takes the nested list under tag 2, mirroring read_obj_list in
                    // decode.
                    serialize.write_obj<rep.PvpOneInput> (one_input, 2);
                }


                return serialize.close();
            }

            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "frame_id:" + frame_id.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    // Each element prints with its own braces, so frame_id 3 with one PvpOneInput
                    // of uid 8 gives "{frame_id:3;{uid:8;};}".
                    foreach (var obj in one_input) {
                        ret = ret + obj.ToString() + ";";
                    }
                }

                ret += "}";
                return ret;
            }
        }

        /// <summary>
        /// Four fields: id (tag 1), level (tag 2), a list of player.HeroFeature (tag 3) and star
        /// (tag 4), at presence bits 0 to 3.
        /// </summary>
        public class Hero : Sproto.SprotoTypeBase
        {
            private static int max_field_count = 5;

            public Hero() : base(max_field_count) {}
            /// <summary>
            /// Decodes at once; when tag 3 is absent, features stays null and HasFeatures is false.
            /// </summary>
            public Hero(byte[] buffer) : base(max_field_count, buffer) { decode (); }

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
            private long _level;
            public long level
            {
            set
            {
                has_field.set_field(1, true);
                _level = value;
                }
            get {
                return _level;
            }
            }
            public bool HasLevel
            {
                get { return has_field.has_field(1); }
            }
            /// <summary>
            /// The list reference is stored as given and shared with the caller.
            /// </summary>
            private System.Collections.Generic.List<player.HeroFeature> _features;
            public System.Collections.Generic.List<player.HeroFeature> features
            {
            set
            {
                // Marks bit 2 even for null, after which ToString enumerates the list.
                has_field.set_field(2, true);
                _features = value;
                }
            get {
                return _features;
            }
            }
            public bool HasFeatures
            {
                get { return has_field.has_field(2); }
            }
            private long _star;
            public long star
            {
            set
            {
                has_field.set_field(3, true);
                _star = value;
                }
            get {
                return _star;
            }
            }
            public bool HasStar
            {
                get { return has_field.has_field(3); }
            }

            protected override void decode() {
                int tag = -1;

                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                case 1:
                        id = deserialize.read_integer();
                break;
                case 2:
                        level = deserialize.read_integer();
                break;
                case 3:
                        // Tag 3 is read as a list of nested player.HeroFeature messages; tags 1, 2
                        // and 4 are scalar integers.
                        features = deserialize.read_obj_list<player.HeroFeature>();
                break;
                case 4:
                        star = deserialize.read_integer();
                break;
                default:
                        deserialize.read_unknow_data();
                break;
                    }
                }
            }

            /// <summary>
            /// Fields go out in tag order 1, 2, 3, 4, and only presence decides, so a star of 0
            /// that was set explicitly is still written.
            /// </summary>
            public override int encode (Sproto.SprotoStream stream) {
                serialize.open (stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer (id, 1);
                }

                if (has_field.has_field(1)) {
                    serialize.write_integer (level, 2);
                }

                if (has_field.has_field(2)) {
                    // features is written as nested messages with write_obj between the scalar
                    // tags 2 and 4, keeping tag order ascending.
                    serialize.write_obj<player.HeroFeature> (features, 3);
                }

                if (has_field.has_field(3)) {
                    serialize.write_integer (star, 4);
                }


                return serialize.close();
            }

            public override string ToString() {
                string ret = "{";
                if (has_field.has_field(0))
                {
                    ret = ret + "id:" + id.ToString() + ";";
                }
                if (has_field.has_field(1))
                {
                    ret = ret + "level:" + level.ToString() + ";";
                }
                if (has_field.has_field(2))
                {
                    // Feature items appear unlabeled between level and star, each followed by ';'.
                    // Id 1, level 2 and star 3 with an empty features list give
                    // "{id:1;level:2;star:3;}".
                    foreach (var obj in features) {
                        ret = ret + obj.ToString() + ";";
                    }
                }
                if (has_field.has_field(3))
                {
                    ret = ret + "star:" + star.ToString() + ";";
                }

                ret += "}";
                return ret;
            }
        }
    }
}
