/*
 * Defines the TaskReceive request, which carries two optional integers, group_id on wire tag 1 and
 * task_id on wire tag 2, and converts them to and from Sproto wire format. The setters mark
 * presence bits 0 and 1. encode writes only the marked fields, and the buffer constructor decodes
 * through the same setters.
 */
using Sproto;
namespace SprotoType {
#region Protocol TaskReceive
	// TaskReceive
    public class TaskReceive {
        public TaskReceive(){}


		// TaskReceive.request
		public class request : Sproto.SprotoTypeBase {
			private static int max_field_count = 3;
			public request() : base( max_field_count ) {}
			public request( byte[] buffer ) : base( max_field_count, buffer ) {
				this.decode ();
			}
			
			protected override void decode () {
				int tag = -1;
				while ( -1 != (tag = this.deserialize.read_tag ()) ) {
					switch (tag) {
					case 1:
						this.group_id = this.deserialize.read_integer ();
						break;
					case 2:
						this.task_id = this.deserialize.read_integer ();
						break;
					default:
						this.deserialize.read_unknow_data ();
						break;
					}
				}
			}

			/// <summary>
			/// Prints only the present fields; with just task_id=5 set, the result is {task_id:5;}.
			/// </summary>
			public override string ToString () {
			string str = "{";
			
			if (has_field.has_field(0)) {
			str += "group_id:" + this.group_id + ";";
			}
			
			if (has_field.has_field(1)) {
			str += "task_id:" + this.task_id + ";";
			}
			
			str += "}";
			return str;
			}

			/// <summary>
			/// A request whose properties were never assigned writes no fields at all before close.
			/// </summary>
			public override int encode (Sproto.SprotoStream stream) {
				this.serialize.open (stream);
				if (has_field.has_field(0)) {
					this.serialize.write_integer (this.group_id, 1);
				}
				
				if (has_field.has_field(1)) {
					this.serialize.write_integer (this.task_id, 2);
				}
				
				return this.serialize.close ();
			}

			private long _group_id;
			public long group_id {
				get {
					return this._group_id;
				}
				set {
					has_field.set_field(0, true);
					this._group_id = value;
					}
			}

			public bool HasGroup_id {
				get {
					return has_field.has_field(0);
				}
			}

			private long _task_id;
			public long task_id {
				get {
					return this._task_id;
				}
				set {
					has_field.set_field(1, true);
					this._task_id = value;
					}
			}

			public bool HasTask_id {
				get {
					return has_field.has_field(1);
				}
			}

		}
	}
#endregion


}
