/*
 * Declares SpecialSkillDefine, a four-field record of ID, name, icon and description under
 * protobuf-net tags 1 to 4, and SpecialSkillFile, which wraps a list of such records as repeated
 * tag 1. Each instance starts with 0 and empty strings and takes whatever tags the input supplies.
 * It writes back only non-default values, plus any unknown tags held in its extension object.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
namespace gamedef
{
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SpecialSkillDefine")]
public class SpecialSkillDefine : global::ProtoBuf.IExtensible
{
  public SpecialSkillDefine() {}
  
  /// <summary>
  /// A uint ID has no sign. The largest value, 4294967295, takes five varint bytes after key byte
  /// 0x08.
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
  private string _Icon = "";
  [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string Icon
  {
    get { return _Icon; }
    set { _Icon = value; }
  }
  /// <summary>
  /// Desc uses tag 4 and is written as key 0x22, then a length, then UTF-8 bytes. An empty Desc is
  /// omitted.
  /// </summary>
  private string _Desc = "";
  [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
  [global::System.ComponentModel.DefaultValue("")]
  public string Desc
  {
    get { return _Desc; }
    set { _Desc = value; }
  }
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SpecialSkillFile")]
public class SpecialSkillFile : global::ProtoBuf.IExtensible
{
  public SpecialSkillFile() {}
  
  /// <summary>
  /// The property has no setter, so replacing the contents means calling Clear and AddRange on this
  /// list rather than assigning a new one.
  /// </summary>
  private readonly global::System.Collections.Generic.List<SpecialSkillDefine> _Property = new global::System.Collections.Generic.List<SpecialSkillDefine>();
  [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
  public global::System.Collections.Generic.List<SpecialSkillDefine> Property
  {
    get { return _Property; }
  }
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
}
