/*
 * Declares two protobuf-net message contracts: PropDefine, one record of optional fields under
 * tags 1 to 11, and PropFile, which carries any number of those records as repeated field 1.
 * Deserializing a PropFile builds each embedded record with its field initializers, then
 * overwrites only the properties whose tags appear in the input. On output, any property equal to
 * its DefaultValue is left off the wire, so a zero ID or an empty Name reads back the same as an
 * absent one. Tags that no property claims are kept in the extension object rather than dropped.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
namespace gamedef
{
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PropDefine")]
public class PropDefine : global::ProtoBuf.IExtensible
{
  public PropDefine() {}
  
  /// <summary>
  /// Tag 1 is written as a varint: an ID of 300 becomes key byte 0x08 followed by 0xAC 0x02. An ID
  /// of 0 is not written at all, because it equals the declared default.
  /// </summary>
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
  /// FixedSize stores the float as four little-endian bytes after key byte 0x25 (tag 4, wire type
  /// 5), whatever its value. 0 is skipped as the default.
  /// </summary>
  private float _Value = default(float);
  [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Value", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
  [global::System.ComponentModel.DefaultValue(default(float))]
  public float Value
  {
    get { return _Value; }
    set { _Value = value; }
  }
  /// <summary>
  /// Holds a number of the same type as ShopDefine.ID, but nothing in this class resolves it or
  /// checks it against a shop record.
  /// </summary>
  private uint _LinkShopID = default(uint);
  [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"LinkShopID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(uint))]
  public uint LinkShopID
  {
    get { return _LinkShopID; }
    set { _LinkShopID = value; }
  }
  private string _IconName = "";
  [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string IconName
  {
    get { return _IconName; }
    set { _IconName = value; }
  }
  private float _CoolingTime = default(float);
  [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"CoolingTime", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
  [global::System.ComponentModel.DefaultValue(default(float))]
  public float CoolingTime
  {
    get { return _CoolingTime; }
    set { _CoolingTime = value; }
  }
  /// <summary>
  /// This field and the next three string fields are kept exactly as received. The class does not
  /// split them, parse them or check them against each other.
  /// </summary>
  private string _FreeBoxProb = "";
  [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"FreeBoxProb", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string FreeBoxProb
  {
    get { return _FreeBoxProb; }
    set { _FreeBoxProb = value; }
  }
  private string _MechaBoxProb = "";
  [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"MechaBoxProb", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string MechaBoxProb
  {
    get { return _MechaBoxProb; }
    set { _MechaBoxProb = value; }
  }
  private string _FreeBoxProbNum = "";
  [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"FreeBoxProbNum", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string FreeBoxProbNum
  {
    get { return _FreeBoxProbNum; }
    set { _FreeBoxProbNum = value; }
  }
  private string _MechaBoxProbNum = "";
  [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"MechaBoxProbNum", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string MechaBoxProbNum
  {
    get { return _MechaBoxProbNum; }
    set { _MechaBoxProbNum = value; }
  }
  /// <summary>
  /// Holds fields with unrecognised tags seen during deserialization, so they are written back out
  /// on serialization. The Extensible helper creates it only when createIfMissing is true.
  /// </summary>
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PropFile")]
public class PropFile : global::ProtoBuf.IExtensible
{
  public PropFile() {}
  
  /// <summary>
  /// Readonly and created up front, so the property needs no setter and a PropFile never exposes a
  /// null list. The deserializer appends each tag 1 entry to this existing list. Each record is
  /// written as key byte 0x0A, then a length, then its bytes. An empty list writes nothing.
  /// </summary>
  private readonly global::System.Collections.Generic.List<PropDefine> _Property = new global::System.Collections.Generic.List<PropDefine>();
  [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
  public global::System.Collections.Generic.List<PropDefine> Property
  {
    get { return _Property; }
  }
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
}
