/*
 * Defines SignDefine, a five-field record whose ID, day name, icon and two reward strings are read
 * and written through protobuf-net tags 1 to 5, and SignFile, which wraps a list of these records
 * under repeated tag 1. Missing tags leave the initial values in place, default values are skipped
 * on output, and unknown tags are kept in the extension object.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
namespace gamedef
{
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SignDefine")]
public class SignDefine : global::ProtoBuf.IExtensible
{
  public SignDefine() {}
  
  private uint _ID = default(uint);
  [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
  [global::System.ComponentModel.DefaultValue(default(uint))]
  public uint ID
  {
    get { return _ID; }
    set { _ID = value; }
  }
  private string _DayName = "";
  [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"DayName", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string DayName
  {
    get { return _DayName; }
    set { _DayName = value; }
  }
  private string _Icon = "";
  [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string Icon
  {
    get { return _Icon; }
    set { _Icon = value; }
  }
  /// <summary>
  /// RewardIDs and RewardCounts are separate opaque strings. The class neither parses them nor
  /// checks that they line up with each other.
  /// </summary>
  private string _RewardIDs = "";
  [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"RewardIDs", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string RewardIDs
  {
    get { return _RewardIDs; }
    set { _RewardIDs = value; }
  }
  private string _RewardCounts = "";
  [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"RewardCounts", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string RewardCounts
  {
    get { return _RewardCounts; }
    set { _RewardCounts = value; }
  }
  /// <summary>
  /// Lets a SignDefine carry fields it has no property for, so reading and rewriting a record keeps
  /// them.
  /// </summary>
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SignFile")]
public class SignFile : global::ProtoBuf.IExtensible
{
  public SignFile() {}
  
  /// <summary>
  /// The list always exists, so an input with no tag 1 entries yields an empty list rather than
  /// null.
  /// </summary>
  private readonly global::System.Collections.Generic.List<SignDefine> _Property = new global::System.Collections.Generic.List<SignDefine>();
  [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
  public global::System.Collections.Generic.List<SignDefine> Property
  {
    get { return _Property; }
  }
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
}
