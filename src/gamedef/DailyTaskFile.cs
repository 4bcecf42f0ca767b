/*
 * Wraps a list of DailyTaskDefine rows as repeated field 1, so a whole table serializes as one
 * message. The list is created with the object and has no setter, so protobuf-net adds the decoded
 * rows to it in stream order.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"DailyTaskFile")]
    public class DailyTaskFile : global::ProtoBuf.IExtensible
    {

        private readonly global::System.Collections.Generic.List<DailyTaskDefine> _Property = new global::System.Collections.Generic.List<DailyTaskDefine>();
        [global::ProtoBuf.ProtoMember(1, Name = @"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<DailyTaskDefine> Property
        {
            get { return _Property; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
