/*
 * Describes one guide step as a protobuf-net message with six optional fields: a numeric ID, three
 * text fields, a bool flag and a float delay. NextGuide is a string while ID is a uint, so the
 * code that follows one step to the next has to convert the value. This class does not resolve or
 * check that link.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GameGuideDefine")]
    public class GameGuideDefine : global::ProtoBuf.IExtensible
    {

        private uint _ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _GuideText = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"GuideText", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string GuideText
        {
            get { return _GuideText; }
            set { _GuideText = value; }
        }

        private string _ButtonPath = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"ButtonPath", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string ButtonPath
        {
            get { return _ButtonPath; }
            set { _ButtonPath = value; }
        }

        private string _NextGuide = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"NextGuide", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string NextGuide
        {
            get { return _NextGuide; }
            set { _NextGuide = value; }
        }

        private bool _IsClone;
        /// <summary>
        /// A bool that defaults to false: false is never written and an absent tag reads as false,
        /// so only true values appear in the stream.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"IsClone", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsClone
        {
            get { return _IsClone; }
            set { _IsClone = value; }
        }

        private float _DelayTime;
        /// <summary>
        /// DelayTime travels as a 4-byte float, and nothing here clamps negative values.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"DelayTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float DelayTime
        {
            get { return _DelayTime; }
            set { _DelayTime = value; }
        }
        /// <summary>
        /// Keeps tags not declared in this class so they survive a read and write round trip. It
        /// remains null until requested with createIfMissing set to true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
