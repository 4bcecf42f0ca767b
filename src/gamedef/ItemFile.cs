/*
 * Holds the ItemDefine rows as repeated tag 1. The readonly list starts empty, and deserialization
 * appends rows in stream order without checking for duplicate IDs.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ItemFile")]
    public class ItemFile : global::ProtoBuf.IExtensible
    {

        private readonly global::System.Collections.Generic.List<ItemDefine> _Property = new global::System.Collections.Generic.List<ItemDefine>();
        [global::ProtoBuf.ProtoMember(1, Name = @"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ItemDefine> Property
        {
            get { return _Property; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
