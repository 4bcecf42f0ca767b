/*
 * Maps one Key string to one Content string as a two-field protobuf-net message. Both start as
 * empty strings rather than null, and an empty value is omitted on write. Key uniqueness is not
 * checked, so duplicates across I18nFile entries are left to whatever code builds a lookup from
 * them.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"I18nDefine")]
    public class I18nDefine : global::ProtoBuf.IExtensible
    {

        private string _Key = string.Empty;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        private string _Content = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Content", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
