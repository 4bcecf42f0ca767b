/*
 * Defines one level as a protobuf-net message over tags 1 to 12: an ID, ints for scoring and
 * timing, several text fields for plot, boss and drops, a boss flag and an energy value. Every
 * field is optional with a zero, false or empty default; these defaults are not written and are
 * restored when a tag is absent. Nothing here ties the fields together, so IsBoss can be false
 * while BossRes is set. LevelFile keeps the rows in stream order without checking that IDs are
 * unique.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"LevelDefine")]
    public class LevelDefine : global::ProtoBuf.IExtensible
    {

        private uint _ID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private int _PerfectScore;
        /// <summary>
        /// PerfectScore and TotalSecond are signed varint ints. A negative value is accepted but
        /// costs ten bytes on the wire, and a missing tag gives a TotalSecond of 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"PerfectScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int PerfectScore
        {
            get { return _PerfectScore; }
            set { _PerfectScore = value; }
        }

        private int _TotalSecond;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"TotalSecond", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TotalSecond
        {
            get { return _TotalSecond; }
            set { _TotalSecond = value; }
        }

        private string _Name = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _PlotStart = string.Empty;
        /// <summary>
        /// The three plot strings are kept raw; an empty string is the default and is left out of
        /// the stream.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"PlotStart", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string PlotStart
        {
            get { return _PlotStart; }
            set { _PlotStart = value; }
        }

        private string _PlotWave = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"PlotWave", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string PlotWave
        {
            get { return _PlotWave; }
            set { _PlotWave = value; }
        }

        private string _PlotEnd = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"PlotEnd", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string PlotEnd
        {
            get { return _PlotEnd; }
            set { _PlotEnd = value; }
        }

        private bool _IsBoss;
        /// <summary>
        /// IsBoss defaults to false, so only true is serialized. BossRes at tag 9 is neither
        /// cleared nor checked when IsBoss is false.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"IsBoss", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsBoss
        {
            get { return _IsBoss; }
            set { _IsBoss = value; }
        }

        private string _BossRes = string.Empty;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"BossRes", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string BossRes
        {
            get { return _BossRes; }
            set { _BossRes = value; }
        }

        private string _LevelDropItem = string.Empty;
        /// <summary>
        /// LevelDropItem and LockTower are unparsed text, and any list format inside them is read
        /// by other code.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"LevelDropItem", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string LevelDropItem
        {
            get { return _LevelDropItem; }
            set { _LevelDropItem = value; }
        }

        private string _LockTower = string.Empty;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"LockTower", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string LockTower
        {
            get { return _LockTower; }
            set { _LockTower = value; }
        }

        private int _SubEnergy;
        /// <summary>
        /// SubEnergy is an int with no bound in this class, and nothing links it to the energy
        /// fields in GameConfigDefine.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"SubEnergy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int SubEnergy
        {
            get { return _SubEnergy; }
            set { _SubEnergy = value; }
        }
        /// <summary>
        /// Retains tags this class does not declare so they survive re-serialization, and stays
        /// null until requested.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
