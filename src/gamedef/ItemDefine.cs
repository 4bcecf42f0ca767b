/*
 * Defines one item as a protobuf-net message with nine optional fields on tags 1 to 9: two uints,
 * plus seven strings for text, icon and box-drop settings. The box probabilities and their
 * matching counts are stored as raw strings. Any parsing of them, and any check that FreeBoxProb
 * and FreeBoxProbNum line up, happens outside this class. ItemFile holds these rows as a list.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ItemDefine")]
    public class ItemDefine : global::ProtoBuf.IExtensible
    {

        private uint _ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _Name = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _Icon = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"Icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Icon
        {
            get { return _Icon; }
            set { _Icon = value; }
        }

        private string _Desc = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Desc
        {
            get { return _Desc; }
            set { _Desc = value; }
        }

        private string _FreeBoxProb = string.Empty;
        /// <summary>
        /// FreeBoxProb and MechaBoxProb are strings, not numbers, so serialization enforces no
        /// format on them and a malformed value is carried through untouched.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"FreeBoxProb", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string FreeBoxProb
        {
            get { return _FreeBoxProb; }
            set { _FreeBoxProb = value; }
        }

        private string _MechaBoxProb = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"MechaBoxProb", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string MechaBoxProb
        {
            get { return _MechaBoxProb; }
            set { _MechaBoxProb = value; }
        }

        private string _FreeBoxProbNum = string.Empty;
        /// <summary>
        /// This field shares a naming pattern with FreeBoxProb, but the two are independent on the
        /// wire, and either can be empty while the other is set.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"FreeBoxProbNum", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string FreeBoxProbNum
        {
            get { return _FreeBoxProbNum; }
            set { _FreeBoxProbNum = value; }
        }

        private string _MechaBoxProbNum = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"MechaBoxProbNum", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string MechaBoxProbNum
        {
            get { return _MechaBoxProbNum; }
            set { _MechaBoxProbNum = value; }
        }

        private uint _LinkID;
        /// <summary>
        /// LinkID is a uint varint whose default of 0 is not written, so a reader cannot tell an
        /// unset link from one set to 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"LinkID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint LinkID
        {
            get { return _LinkID; }
            set { _LinkID = value; }
        }
        /// <summary>
        /// Stores unknown tags from the stream so they are written back out, and is created only on
        /// request.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
