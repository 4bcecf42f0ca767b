/*
 * Defines the protobuf-net contract for monster rows and a MonsterFile container that carries them
 * as a repeated list under tag 1. Members are plain get/set pairs over backing fields. Strings
 * start as empty and numbers as zero, matching each DefaultValue, so fields left at those values
 * are skipped on write and restored to them on read. Extension objects keep unmapped fields from
 * incoming data so they are written back unchanged.
 */
namespace gamedef{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MonsterDefine")]
  public class MonsterDefine : global::ProtoBuf.IExtensible
  {
    private uint _ID;
    private string _Name = string.Empty;
    private string _Desc = string.Empty;
    /// <summary>
    /// DropRate is a 4-byte fixed float. This contract puts no range on it, so any float, including
    /// negative or above 1, survives serialization as given.
    /// </summary>
    private float _DropRate;
    private int _DropType;
    private string _ResName = string.Empty;
    private float _Scale;
    /// <summary>
    /// Position is kept as free text; no coordinate parsing or validation happens in this type.
    /// </summary>
    private string _Position = string.Empty;
    private string _IconName = string.Empty;
    /// <summary>
    /// ShowLevel is signed with TwosComplement encoding; a value of -1 takes 10 bytes on the wire
    /// rather than 1.
    /// </summary>
    private int _ShowLevel;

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

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"DropRate", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    public float DropRate
    {
      get { return _DropRate; }
      set { _DropRate = value; }
    }

    /// <summary>
    /// DropType is a bare int with no enum behind it in this contract, so any number reads and
    /// writes unchanged.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"DropType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int DropType
    {
      get { return _DropType; }
      set { _DropType = value; }
    }

    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"ResName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ResName
    {
      get { return _ResName; }
      set { _ResName = value; }
    }

    /// <summary>
    /// Because the default is 0, a row that omits Scale reads back with Scale 0, not 1.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"Scale", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    public float Scale
    {
      get { return _Scale; }
      set { _Scale = value; }
    }

    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"Position", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Position
    {
      get { return _Position; }
      set { _Position = value; }
    }

    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string IconName
    {
      get { return _IconName; }
      set { _IconName = value; }
    }

    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"ShowLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ShowLevel
    {
      get { return _ShowLevel; }
      set { _ShowLevel = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MonsterFile")]
  public class MonsterFile : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Rows are added to this existing list during decoding, since the property has no setter; a
    /// MonsterFile with no rows writes an empty message.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MonsterDefine> _Property = new global::System.Collections.Generic.List<MonsterDefine>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MonsterDefine> Property
    {
      get { return _Property; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
