/*
 * Holds the GameConfigDefine entries as repeated tag 1 in one message. The list exists from
 * construction and has no setter, so deserialization appends to it. An input with no entries
 * leaves the list empty rather than null, so index lookups must check Count first.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GameConfigFile")]
    public class GameConfigFile : global::ProtoBuf.IExtensible
    {

        private readonly global::System.Collections.Generic.List<GameConfigDefine> _Property = new global::System.Collections.Generic.List<GameConfigDefine>();
        [global::ProtoBuf.ProtoMember(1, Name = @"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<GameConfigDefine> Property
        {
            get { return _Property; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
