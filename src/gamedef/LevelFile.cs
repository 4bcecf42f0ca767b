/*
 * Holds the LevelDefine rows as repeated tag 1. The list is readonly and starts empty, so
 * deserialization appends levels in stream order, and an input with no rows leaves it empty.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"LevelFile")]
    public class LevelFile : global::ProtoBuf.IExtensible
    {

        private readonly global::System.Collections.Generic.List<LevelDefine> _Property = new global::System.Collections.Generic.List<LevelDefine>();
        [global::ProtoBuf.ProtoMember(1, Name = @"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LevelDefine> Property
        {
            get { return _Property; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
