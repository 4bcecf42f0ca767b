/*
 * Holds one daily-task row as a protobuf-net message with eight optional fields on tags 1 to 8,
 * plus a store for any tags this class does not declare. Instances are filled by deserialization
 * or through the setters, and they appear as the entries of DailyTaskFile.Property. The class
 * enforces no ranges and no rules between fields, so every check on these values happens in the
 * code that reads them.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"DailyTaskDefine")]
    public class DailyTaskDefine : global::ProtoBuf.IExtensible
    {

        private uint _ID;
        /// <summary>
        /// Tag 1 is this field's identity on the wire, and renumbering it sends previously
        /// serialized data to the wrong member or into the extension store. Because of
        /// DefaultValue(0), an ID of 0 is never written, and a stream without tag 1 leaves the ID
        /// at 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private uint _MissionID;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"MissionID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MissionID
        {
            get { return _MissionID; }
            set { _MissionID = value; }
        }

        private int _TargetValue;
        /// <summary>
        /// TargetValue is a signed int in TwosComplement (plain varint) form. A negative value
        /// still round-trips but takes ten bytes, and nothing here rejects a zero or negative
        /// target.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"TargetValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TargetValue
        {
            get { return _TargetValue; }
            set { _TargetValue = value; }
        }

        private string _Desc = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Desc
        {
            get { return _Desc; }
            set { _Desc = value; }
        }

        private int _ActivityScore;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"ActivityScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ActivityScore
        {
            get { return _ActivityScore; }
            set { _ActivityScore = value; }
        }

        private string _RewardIDs = string.Empty;
        /// <summary>
        /// RewardIDs and RewardCount (tag 7) are kept as raw strings. This class neither splits nor
        /// checks them, so any pairing between the two is left to the code that reads them. An
        /// empty string is both the starting value and the default, so an empty value is skipped on
        /// write.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"RewardIDs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string RewardIDs
        {
            get { return _RewardIDs; }
            set { _RewardIDs = value; }
        }

        private string _RewardCount = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"RewardCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string RewardCount
        {
            get { return _RewardCount; }
            set { _RewardCount = value; }
        }

        private uint _MissionType;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"MissionType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MissionType
        {
            get { return _MissionType; }
            set { _MissionType = value; }
        }
        /// <summary>
        /// Holds fields from the stream whose tags are not declared here, so they are written back
        /// out when the object is serialized again. It stays null until protobuf-net requests it
        /// with createIfMissing set to true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
