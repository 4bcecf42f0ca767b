/*
 * Holds the I18nDefine rows as repeated tag 1. The list is readonly and starts empty, so
 * deserializing adds entries in stream order and keeps any duplicate keys as separate rows.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"I18nFile")]
    public class I18nFile : global::ProtoBuf.IExtensible
    {

        private readonly global::System.Collections.Generic.List<I18nDefine> _Property = new global::System.Collections.Generic.List<I18nDefine>();
        [global::ProtoBuf.ProtoMember(1, Name = @"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<I18nDefine> Property
        {
            get { return _Property; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
