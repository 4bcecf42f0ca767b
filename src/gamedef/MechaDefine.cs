/*
 * Defines the protobuf-net message contract for mecha rows, plus a container message that holds a
 * list of them. MechaDefine is a flat record of 28 optional members. Each is a private backing
 * field exposed through a property, and the property's ProtoMember tag fixes its identity on the
 * wire. MechaFile wraps those records in a repeated tag-1 list, so a whole table is read or
 * written in one serializer call. Both types implement IExtensible, so fields not mapped here are
 * kept in an extension object and written back on the next serialize. No logic runs beyond get and
 * set; all encoding behavior comes from the serializer reading the attributes.
 */
namespace gamedef{
  /// <summary>
  /// The contract Name only sets the message name used when a .proto schema is generated from this
  /// type. Serialized bytes carry tag numbers, not names, so renaming members leaves existing data
  /// readable, but changing any tag number does not.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MechaDefine")]
  public class MechaDefine : global::ProtoBuf.IExtensible
  {
    private uint _ID;
    /// <summary>
    /// String fields start as string.Empty so that a record read from data without that field
    /// yields "" rather than null. This matches the DefaultValue("") on each string property, so an
    /// untouched string is also left out when writing.
    /// </summary>
    private string _Name = string.Empty;
    private string _Desc = string.Empty;
    /// <summary>
    /// Float fields start at 0, which equals their DefaultValue, so a 0 value is never written and
    /// an absent field reads back as 0; the two cases can't be told apart.
    /// </summary>
    private float _ResurrectionTime;
    private float _AttackRadius;
    private float _ATK;
    private float _AttackRate;
    private float _MaxHP;
    private uint _LinkSkillID;
    private uint _LinkSupportSkillID;
    private string _ResName = string.Empty;
    private int _Sort;
    private string _EvaluateName = string.Empty;
    private int _DefaultStar;
    private uint _PassiveSkillID;
    private string _Radar = string.Empty;
    private float _Crit;
    private string _Consume = string.Empty;
    private int _TargetStar;
    private int _StopCount;
    private string _EvolutionConsume = string.Empty;
    private string _HeadIcon = string.Empty;
    private float _AttackInterval;
    private string _NameIcon = string.Empty;
    private string _UpStarType = string.Empty;
    private string _UpStarCount = string.Empty;
    private uint _LinkPackageID;
	private string _BigIcon = string.Empty;

    /// <summary>
    /// TwosComplement on an unsigned value writes a plain varint after a one-byte key. For example,
    /// ID 300 becomes key 0x08 followed by 0xAC 0x02, three bytes in all. An ID of 0 matches the
    /// default and is omitted entirely.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ID
    {
      get { return _ID; }
      set { _ID = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Name
    {
      get { return _Name; }
      set { _Name = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Desc
    {
      get { return _Desc; }
      set { _Desc = value; }
    }

    /// <summary>
    /// FixedSize floats always take 4 bytes plus the key, whatever their magnitude. A
    /// ResurrectionTime of 2.5 costs 5 bytes, and so does 0.001.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ResurrectionTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    public float ResurrectionTime
    {
      get { return _ResurrectionTime; }
      set { _ResurrectionTime = value; }
    }

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"AttackRadius", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    public float AttackRadius
    {
      get { return _AttackRadius; }
      set { _AttackRadius = value; }
    }

    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"ATK", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    public float ATK
    {
      get { return _ATK; }
      set { _ATK = value; }
    }

    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"AttackRate", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    public float AttackRate
    {
      get { return _AttackRate; }
      set { _AttackRate = value; }
    }

    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"MaxHP", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    public float MaxHP
    {
      get { return _MaxHP; }
      set { _MaxHP = value; }
    }

    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"LinkSkillID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint LinkSkillID
    {
      get { return _LinkSkillID; }
      set { _LinkSkillID = value; }
    }

    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"LinkSupportSkillID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint LinkSupportSkillID
    {
      get { return _LinkSupportSkillID; }
      set { _LinkSupportSkillID = value; }
    }

    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"ResName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ResName
    {
      get { return _ResName; }
      set { _ResName = value; }
    }

    /// <summary>
    /// Sort is a signed int encoded as TwosComplement rather than zigzag. A negative value
    /// therefore becomes a 10-byte varint; -1 costs 11 bytes with its key, while 1 costs 2.
    /// </summary>
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"Sort", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Sort
    {
      get { return _Sort; }
      set { _Sort = value; }
    }

    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"EvaluateName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string EvaluateName
    {
      get { return _EvaluateName; }
      set { _EvaluateName = value; }
    }

    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"DefaultStar", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int DefaultStar
    {
      get { return _DefaultStar; }
      set { _DefaultStar = value; }
    }

    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"PassiveSkillID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint PassiveSkillID
    {
      get { return _PassiveSkillID; }
      set { _PassiveSkillID = value; }
    }

    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"Radar", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Radar
    {
      get { return _Radar; }
      set { _Radar = value; }
    }

    /// <summary>
    /// Tags above 15 need a two-byte key. For Crit, (17 &lt;&lt; 3) | 5 = 141, which encodes as
    /// 0x8D 0x01, so a nonzero Crit costs 6 bytes, one more than the low-tag floats.
    /// </summary>
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"Crit", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    public float Crit
    {
      get { return _Crit; }
      set { _Crit = value; }
    }

    /// <summary>
    /// Consume is written as opaque length-prefixed UTF-8 text. This contract does not parse or
    /// check whatever structure the string holds; the same applies to EvolutionConsume, UpStarType
    /// and UpStarCount.
    /// </summary>
    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"Consume", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Consume
    {
      get { return _Consume; }
      set { _Consume = value; }
    }

    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"TargetStar", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int TargetStar
    {
      get { return _TargetStar; }
      set { _TargetStar = value; }
    }

    [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"StopCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int StopCount
    {
      get { return _StopCount; }
      set { _StopCount = value; }
    }

    [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"EvolutionConsume", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string EvolutionConsume
    {
      get { return _EvolutionConsume; }
      set { _EvolutionConsume = value; }
    }

    [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"HeadIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string HeadIcon
    {
      get { return _HeadIcon; }
      set { _HeadIcon = value; }
    }

    [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"AttackInterval", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    public float AttackInterval
    {
      get { return _AttackInterval; }
      set { _AttackInterval = value; }
    }

    [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name=@"NameIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string NameIcon
    {
      get { return _NameIcon; }
      set { _NameIcon = value; }
    }

    [global::ProtoBuf.ProtoMember(25, IsRequired = false, Name=@"UpStarType", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string UpStarType
    {
      get { return _UpStarType; }
      set { _UpStarType = value; }
    }

    [global::ProtoBuf.ProtoMember(26, IsRequired = false, Name=@"UpStarCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string UpStarCount
    {
      get { return _UpStarCount; }
      set { _UpStarCount = value; }
    }

    [global::ProtoBuf.ProtoMember(27, IsRequired = false, Name=@"LinkPackageID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint LinkPackageID
    {
      get { return _LinkPackageID; }
      set { _LinkPackageID = value; }
    }

    /// <summary>
    /// BigIcon holds tag 28, the highest in this contract. Giving a new member an already-used tag
    /// would make existing data decode into the wrong property.
    /// </summary>
    [global::ProtoBuf.ProtoMember(28, IsRequired = false, Name=@"BigIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string BigIcon
    {
      get { return _BigIcon; }
      set { _BigIcon = value; }
    }

    /// <summary>
    /// Stays null until the serializer or a caller asks for it with createIfMissing true. It then
    /// holds any fields read from data whose tags this contract doesn't map.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// The interface is implemented explicitly, so this method is reachable only through an
    /// IExtensible reference. With createIfMissing false it returns null when nothing was stored;
    /// with true it allocates the extension and stores it in the field through the ref.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Container message that lets a whole table of MechaDefine rows be read or written as one
  /// payload.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MechaFile")]
  public class MechaFile : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// The list is created once and is readonly, and the property has no setter, so protobuf-net
    /// adds decoded rows to this existing list. Merging a second payload into the same instance
    /// appends to it rather than replacing it, and rows with the same ID are kept as separate
    /// entries.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MechaDefine> _Property = new global::System.Collections.Generic.List<MechaDefine>();
    /// <summary>
    /// A repeated field has no default or required flag. An empty list writes nothing, and each row
    /// is written as its own tag-1 length-prefixed sub-message, in list order.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MechaDefine> Property
    {
      get { return _Property; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
