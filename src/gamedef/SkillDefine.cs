/*
 * Holds the protobuf-net contracts SkillDefine, a record of sixteen optional fields, and
 * SkillFile, which carries those records as repeated tag 1. SkillDefine's tags run from 1 to 3 and
 * from 5 to 18. Tag 4 has no property, so a field 4 in the input is kept only in the extension
 * object. Absent tags leave the initializer values in place, and any property equal to its
 * DefaultValue is not written.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
namespace gamedef
{
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SkillDefine")]
public class SkillDefine : global::ProtoBuf.IExtensible
{
  public SkillDefine() {}
  
  private uint _ID = default(uint);
  [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(uint))]
  public uint ID
  {
    get { return _ID; }
    set { _ID = value; }
  }
  private string _Name = "";
  [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string Name
  {
    get { return _Name; }
    set { _Name = value; }
  }
  private string _Desc = "";
  [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string Desc
  {
    get { return _Desc; }
    set { _Desc = value; }
  }
  /// <summary>
  /// Tag 5 with FixedSize format is written as key byte 0x2D followed by four bytes.
  /// </summary>
  private float _ATK = default(float);
  [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"ATK", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
  [global::System.ComponentModel.DefaultValue(default(float))]
  public float ATK
  {
    get { return _ATK; }
    set { _ATK = value; }
  }
  /// <summary>
  /// Bools encode as varint 0 or 1. False equals the default and is never written, so only true
  /// values appear on the wire, as key 0x30 followed by 0x01.
  /// </summary>
  private bool _IsAttackObstacle = default(bool);
  [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"IsAttackObstacle", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue(default(bool))]
  public bool IsAttackObstacle
  {
    get { return _IsAttackObstacle; }
    set { _IsAttackObstacle = value; }
  }
  private float _Radius = default(float);
  [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"Radius", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
  [global::System.ComponentModel.DefaultValue(default(float))]
  public float Radius
  {
    get { return _Radius; }
    set { _Radius = value; }
  }
  /// <summary>
  /// SkillTime and CoolingTime are plain floats, with no unit or range enforced here. A negative
  /// value round-trips like any other.
  /// </summary>
  private float _SkillTime = default(float);
  [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"SkillTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
  [global::System.ComponentModel.DefaultValue(default(float))]
  public float SkillTime
  {
    get { return _SkillTime; }
    set { _SkillTime = value; }
  }
  private float _CoolingTime = default(float);
  [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"CoolingTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
  [global::System.ComponentModel.DefaultValue(default(float))]
  public float CoolingTime
  {
    get { return _CoolingTime; }
    set { _CoolingTime = value; }
  }
  private string _SkillResName = "";
  [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"SkillResName", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string SkillResName
  {
    get { return _SkillResName; }
    set { _SkillResName = value; }
  }
  private string _IconName = "";
  [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string IconName
  {
    get { return _IconName; }
    set { _IconName = value; }
  }
  /// <summary>
  /// Values, Consume and MapSkillType are strings stored verbatim. This class does not parse any
  /// structure inside them.
  /// </summary>
  private string _Values = "";
  [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"Values", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string Values
  {
    get { return _Values; }
    set { _Values = value; }
  }
  private int _Sort = default(int);
  [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"Sort", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(int))]
  public int Sort
  {
    get { return _Sort; }
    set { _Sort = value; }
  }
  private string _Consume = "";
  [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"Consume", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string Consume
  {
    get { return _Consume; }
    set { _Consume = value; }
  }
  /// <summary>
  /// MaxLevel is not checked against anything. A record that omits tag 15 reads back with 0.
  /// </summary>
  private int _MaxLevel = default(int);
  [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"MaxLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(int))]
  public int MaxLevel
  {
    get { return _MaxLevel; }
    set { _MaxLevel = value; }
  }
  private string _NameIcon = "";
  [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"NameIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string NameIcon
  {
    get { return _NameIcon; }
    set { _NameIcon = value; }
  }
  private string _MapSkillType = "";
  [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"MapSkillType", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string MapSkillType
  {
    get { return _MapSkillType; }
    set { _MapSkillType = value; }
  }
  /// <summary>
  /// Tags above 15 need a two-byte key: tag 18 as a varint is 0x90 0x01. Fields 16 to 18 therefore
  /// each cost one byte more than the lower tags.
  /// </summary>
  private uint _ShopLink = default(uint);
  [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"ShopLink", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(uint))]
  public uint ShopLink
  {
    get { return _ShopLink; }
    set { _ShopLink = value; }
  }
  /// <summary>
  /// Receives the unclaimed tag 4 and any other unknown fields when a SkillDefine is read, and
  /// writes them back out when it is serialized.
  /// </summary>
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SkillFile")]
public class SkillFile : global::ProtoBuf.IExtensible
{
  public SkillFile() {}
  
  /// <summary>
  /// The deserializer appends to this list and it is never reassigned. Callers change it in place.
  /// </summary>
  private readonly global::System.Collections.Generic.List<SkillDefine> _Property = new global::System.Collections.Generic.List<SkillDefine>();
  [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
  public global::System.Collections.Generic.List<SkillDefine> Property
  {
    get { return _Property; }
  }
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
}
