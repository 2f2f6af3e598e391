/*
 * Sends a hero_id integer (tag 1) together with a list of player.HeroFeature objects (tag 2). Each
 * property setter flips its own presence bit, 0 and 1, and encode, ToString and the Has properties
 * all read those bits. The wire tag is always the bit index plus one. Decoding from a buffer walks
 * the tags in whatever order they arrive and assigns them through the same setters.
 */
namespace SprotoType {

    public class HeroSaveFeature {
        public class request : Sproto.SprotoTypeBase {
            static int max_field_count = 3;
            public request() : base(max_field_count) {
            }
            public request(byte[] buffer) : base(max_field_count, buffer) {
                decode();
            }

            long _hero_id;
            public long hero_id {
                get { return _hero_id; }
                set { has_field.set_field(0, true); _hero_id = value; }
            }
            public bool HasHero_id {
                get { return has_field.has_field(0); }
            }
            System.Collections.Generic.List<player.HeroFeature> _features;
            public System.Collections.Generic.List<player.HeroFeature> features {
                get { return _features; }
                // Assigning the list marks it present even if it is empty. Only the reference is
                // stored, so items added later to the same list need no second assignment.
                set { has_field.set_field(1, true); _features = value; }
            }
            public bool HasFeatures {
                get { return has_field.has_field(1); }
            }
            protected override void decode() {
                int tag = -1;
                while (-1 != (tag = deserialize.read_tag())) {
                    switch (tag) {
                        case 1:

                            hero_id = deserialize.read_integer();
                            break;
                        case 2:

                            features = deserialize.read_obj_list<player.HeroFeature>();
                            break;
                        default:
                            deserialize.read_unknow_data();
                            break;
                    }
                }
            }

            public override int encode(Sproto.SprotoStream stream) {
                this.serialize.open(stream);
                if (has_field.has_field(0)) {
                    serialize.write_integer(this.hero_id, 1);
                }
                if (has_field.has_field(1)) {
                    // The whole list goes to write_obj under tag 2; decode reads it back with
                    // read_obj_list.
                    serialize.write_obj(this.features, 2);
                }
                return this.serialize.close();
            }

            public override string ToString() {
                string outString = "{";
                if (has_field.has_field(0)) {
                    outString += "hero_id:" + hero_id.ToString() + ";";
                }
                if (has_field.has_field(1)) {
                    // Features are printed one after another with no field label. Two features
                    // give "{hero_id:1;A;B;}", where A and B are each feature's own ToString.
                    foreach (var v in features) {
                        outString += v.ToString() + ";";
                    }
                }
                outString += "}";
                return outString;
            }
        }
    }
}
