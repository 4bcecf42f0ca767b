/*
 * Defines the protobuf-net contract for obstacle rows and an ObstacleFile container holding them
 * as a repeated tag-1 list. ObstacleDefine maps four optional members to tags 1, 2, 3 and 5.
 * Unmapped data is preserved in the IExtensible extension object.
 */
namespace gamedef{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ObstacleDefine")]
  public class ObstacleDefine : global::ProtoBuf.IExtensible
  {
    private uint _ID;
    private string _DropTower = string.Empty;
    private int _DropPower;
    /// <summary>
    /// A bool field starts false, matching its DefaultValue, so false is never written.
    /// </summary>
    private bool _isBuild;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ID
    {
      get { return _ID; }
      set { _ID = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"DropTower", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string DropTower
    {
      get { return _DropTower; }
      set { _DropTower = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"DropPower", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int DropPower
    {
      get { return _DropPower; }
      set { _DropPower = value; }
    }

    /// <summary>
    /// Tag 4 is not mapped in this contract. Incoming data carrying tag 4 lands in the extension
    /// object instead of a property. A true value costs 2 bytes: key 0x28 and then varint 1.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"isBuild", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool isBuild
    {
      get { return _isBuild; }
      set { _isBuild = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ObstacleFile")]
  public class ObstacleFile : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Decoded ObstacleDefine rows are appended here in payload order; duplicates are not merged.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ObstacleDefine> _Property = new global::System.Collections.Generic.List<ObstacleDefine>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ObstacleDefine> Property
    {
      get { return _Property; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
