/*
 * Carries game-wide tuning values as one protobuf-net message on tags 1 to 25: floats in FixedSize
 * form, ints as varints, and several strings. Every field is optional with a zero or empty
 * default, so a value equal to its default is not written and a missing tag reads back as that
 * default. Readers therefore cannot tell an explicit 0 from an absent field. GameConfigFile holds
 * a list of these, and this class does no validation or conversion of its own.
 */
namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"GameConfigDefine")]
    public class GameConfigDefine : global::ProtoBuf.IExtensible
    {

        private float _Easy;
        /// <summary>
        /// FixedSize makes each float a 4-byte fixed32 value on the wire, whatever its size. Easy,
        /// Normal and Hard (tags 1 to 3) are plain floats with no range check, and 0 is both a
        /// legal value and what an absent field yields.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Easy", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float Easy
        {
            get { return _Easy; }
            set { _Easy = value; }
        }

        private float _Normal;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Normal", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float Normal
        {
            get { return _Normal; }
            set { _Normal = value; }
        }

        private float _Hard;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"Hard", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float Hard
        {
            get { return _Hard; }
            set { _Hard = value; }
        }

        private string _EasyStarReward = string.Empty;
        /// <summary>
        /// The star-reward strings are stored unparsed. HardStarReward sits on tag 21 rather than
        /// beside these at 6, so its tag must stay as it is even though it is declared further
        /// down.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"EasyStarReward", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string EasyStarReward
        {
            get { return _EasyStarReward; }
            set { _EasyStarReward = value; }
        }

        private string _NormalStarReward = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"NormalStarReward", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string NormalStarReward
        {
            get { return _NormalStarReward; }
            set { _NormalStarReward = value; }
        }

        private float _FreeBoxTime;
        /// <summary>
        /// FreeBoxTime and the three mode times that follow are floats whose unit is not given in
        /// this class. In each of them, 0 is both the default and the value a missing tag produces.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"FreeBoxTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float FreeBoxTime
        {
            get { return _FreeBoxTime; }
            set { _FreeBoxTime = value; }
        }

        private float _WuJingModeTime;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"WuJingModeTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float WuJingModeTime
        {
            get { return _WuJingModeTime; }
            set { _WuJingModeTime = value; }
        }

        private float _MechaModeTime;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"MechaModeTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float MechaModeTime
        {
            get { return _MechaModeTime; }
            set { _MechaModeTime = value; }
        }

        private float _JinBiModeTime;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"JinBiModeTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float JinBiModeTime
        {
            get { return _JinBiModeTime; }
            set { _JinBiModeTime = value; }
        }

        private string _ShopLimitPackage = string.Empty;
        /// <summary>
        /// ShopLimitPackage is stored as one string, and any pairing with ShopLimitTime (tag 11) is
        /// left to the callers.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"ShopLimitPackage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string ShopLimitPackage
        {
            get { return _ShopLimitPackage; }
            set { _ShopLimitPackage = value; }
        }

        private float _ShopLimitTime;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"ShopLimitTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float ShopLimitTime
        {
            get { return _ShopLimitTime; }
            set { _ShopLimitTime = value; }
        }

        private int _MaxEnergy;
        /// <summary>
        /// MaxEnergy, CostEnergy, RestoreEnergy and RestoreDur are independent signed ints. Nothing
        /// here keeps CostEnergy at or below MaxEnergy or RestoreDur above zero, so a caller that
        /// divides by RestoreDur will meet the 0 an absent field gives.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"MaxEnergy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int MaxEnergy
        {
            get { return _MaxEnergy; }
            set { _MaxEnergy = value; }
        }

        private int _CostEnergy;
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"CostEnergy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int CostEnergy
        {
            get { return _CostEnergy; }
            set { _CostEnergy = value; }
        }

        private int _RestoreEnergy;
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name = @"RestoreEnergy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int RestoreEnergy
        {
            get { return _RestoreEnergy; }
            set { _RestoreEnergy = value; }
        }

        private int _RestoreDur;
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name = @"RestoreDur", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int RestoreDur
        {
            get { return _RestoreDur; }
            set { _RestoreDur = value; }
        }

        private float _TowerHurtEffectRate;
        /// <summary>
        /// TowerHurtEffectRate is a plain float with no bounds applied, so values above 1 or below
        /// 0 pass through serialization unchanged.
        /// </summary>
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name = @"TowerHurtEffectRate", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float TowerHurtEffectRate
        {
            get { return _TowerHurtEffectRate; }
            set { _TowerHurtEffectRate = value; }
        }

        private string _DefaultMonster = string.Empty;
        /// <summary>
        /// DefaultMonster is kept as raw text and is not resolved against any other table here.
        /// </summary>
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name = @"DefaultMonster", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string DefaultMonster
        {
            get { return _DefaultMonster; }
            set { _DefaultMonster = value; }
        }

        private int _GoldValue;
        /// <summary>
        /// GoldValue and the two box open counts are varint ints. A negative count is not rejected
        /// and takes ten bytes on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name = @"GoldValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int GoldValue
        {
            get { return _GoldValue; }
            set { _GoldValue = value; }
        }

        private int _FreeBoxOpenCount;
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name = @"FreeBoxOpenCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int FreeBoxOpenCount
        {
            get { return _FreeBoxOpenCount; }
            set { _FreeBoxOpenCount = value; }
        }

        private int _MechaBoxOpenCount;
        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name = @"MechaBoxOpenCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int MechaBoxOpenCount
        {
            get { return _MechaBoxOpenCount; }
            set { _MechaBoxOpenCount = value; }
        }

        private string _HardStarReward = string.Empty;
        [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name = @"HardStarReward", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string HardStarReward
        {
            get { return _HardStarReward; }
            set { _HardStarReward = value; }
        }

        private int _MechaLevelTime;
        /// <summary>
        /// MechaLevelTime and MechaBoxTime are ints, unlike the float mode times above, so they
        /// cannot store fractional values.
        /// </summary>
        [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name = @"MechaLevelTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int MechaLevelTime
        {
            get { return _MechaLevelTime; }
            set { _MechaLevelTime = value; }
        }

        private int _UnLockHappyPlay;
        [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name = @"UnLockHappyPlay", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int UnLockHappyPlay
        {
            get { return _UnLockHappyPlay; }
            set { _UnLockHappyPlay = value; }
        }

        private int _MechaBoxTime;
        [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name = @"MechaBoxTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int MechaBoxTime
        {
            get { return _MechaBoxTime; }
            set { _MechaBoxTime = value; }
        }

        private int _BomDamage;
        /// <summary>
        /// BomDamage uses tag 25, the highest tag here. A new field needs a tag not already taken,
        /// or old data will decode into the wrong member.
        /// </summary>
        [global::ProtoBuf.ProtoMember(25, IsRequired = false, Name = @"BomDamage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int BomDamage
        {
            get { return _BomDamage; }
            set { _BomDamage = value; }
        }
        /// <summary>
        /// Keeps any unknown tags read from the stream so that re-serializing does not drop them.
        /// It is created lazily when protobuf-net passes createIfMissing as true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}
