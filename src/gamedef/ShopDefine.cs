/*
 * Declares the protobuf-net contracts ShopDefine, an entry of thirteen optional fields under tags
 * 1 to 13, and ShopFile, which holds a list of entries under repeated tag 1. Deserializing a
 * ShopFile creates each ShopDefine with its initializers and then overwrites only the properties
 * whose tags appear in the input. On serialization, a property equal to its DefaultValue is
 * omitted, so a reader cannot tell an explicit 0 or empty string from a missing one. Unknown tags
 * are stored in each object's extension slot and written back out.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
namespace gamedef
{
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShopDefine")]
public class ShopDefine : global::ProtoBuf.IExtensible
{
  public ShopDefine() {}
  
  private uint _ID = default(uint);
  [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(uint))]
  public uint ID
  {
    get { return _ID; }
    set { _ID = value; }
  }
  private string _ShopName = "";
  [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ShopName", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string ShopName
  {
    get { return _ShopName; }
    set { _ShopName = value; }
  }
  /// <summary>
  /// Price is a 32-bit float on the wire, so a value such as 9.99 is stored as the nearest
  /// single-precision number rather than as an exact decimal.
  /// </summary>
  private float _Price = default(float);
  [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Price", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
  [global::System.ComponentModel.DefaultValue(default(float))]
  public float Price
  {
    get { return _Price; }
    set { _Price = value; }
  }
  /// <summary>
  /// Count and the other int fields use standard varint encoding. A value of 5 under tag 4 is the
  /// two bytes 0x20 0x05, while a negative value is sign-extended and takes ten bytes after the
  /// key.
  /// </summary>
  private int _Count = default(int);
  [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(int))]
  public int Count
  {
    get { return _Count; }
    set { _Count = value; }
  }
  private string _IconName = "";
  [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string IconName
  {
    get { return _IconName; }
    set { _IconName = value; }
  }
  /// <summary>
  /// ConsumeType is a bare int with no enum attached, so any int value survives a round trip
  /// unchanged. Nothing in this class restricts its range.
  /// </summary>
  private int _ConsumeType = default(int);
  [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"ConsumeType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(int))]
  public int ConsumeType
  {
    get { return _ConsumeType; }
    set { _ConsumeType = value; }
  }
  /// <summary>
  /// Has the same uint type as ID. The contract stores it without resolving it to another record.
  /// </summary>
  private uint _LinkID = default(uint);
  [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"LinkID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(uint))]
  public uint LinkID
  {
    get { return _LinkID; }
    set { _LinkID = value; }
  }
  private int _GiveCount = default(int);
  [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"GiveCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(int))]
  public int GiveCount
  {
    get { return _GiveCount; }
    set { _GiveCount = value; }
  }
  private string _Desc = "";
  [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string Desc
  {
    get { return _Desc; }
    set { _Desc = value; }
  }
  private string _Tag = "";
  [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"Tag", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string Tag
  {
    get { return _Tag; }
    set { _Tag = value; }
  }
  private int _ShopType = default(int);
  [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"ShopType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(int))]
  public int ShopType
  {
    get { return _ShopType; }
    set { _ShopType = value; }
  }
  /// <summary>
  /// ShopSort is only stored. This class does not reorder ShopFile.Property, whose entries keep the
  /// order they had on the wire.
  /// </summary>
  private int _ShopSort = default(int);
  [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"ShopSort", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(int))]
  public int ShopSort
  {
    get { return _ShopSort; }
    set { _ShopSort = value; }
  }
  private int _ShopPoint = default(int);
  [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"ShopPoint", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(int))]
  public int ShopPoint
  {
    get { return _ShopPoint; }
    set { _ShopPoint = value; }
  }
  /// <summary>
  /// Extension storage belongs to each instance, so the unknown fields of one ShopDefine never mix
  /// with those of another.
  /// </summary>
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShopFile")]
public class ShopFile : global::ProtoBuf.IExtensible
{
  public ShopFile() {}
  
  /// <summary>
  /// Created once and never replaced. Deserializing into an existing ShopFile appends to this list
  /// instead of clearing it, so merging two inputs concatenates their entries.
  /// </summary>
  private readonly global::System.Collections.Generic.List<ShopDefine> _Property = new global::System.Collections.Generic.List<ShopDefine>();
  [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
  public global::System.Collections.Generic.List<ShopDefine> Property
  {
    get { return _Property; }
  }
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
}
