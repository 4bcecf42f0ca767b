/*
 * Holds the GameGuideDefine steps as repeated tag 1. The readonly list starts empty and gains
 * entries in stream order on deserialization. Nothing checks that the IDs are unique, or that each
 * NextGuide points at a step that is present.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GameGuideFile")]
    public class GameGuideFile : global::ProtoBuf.IExtensible
    {

        private readonly global::System.Collections.Generic.List<GameGuideDefine> _Property = new global::System.Collections.Generic.List<GameGuideDefine>();
        [global::ProtoBuf.ProtoMember(1, Name = @"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<GameGuideDefine> Property
        {
            get { return _Property; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
