/*
 * Defines the protobuf-net contract for mission rows and a MissionFile container that holds them
 * as a repeated tag-1 list. Each MissionDefine member is optional: zero and empty-string values
 * are omitted on write and read back as those same defaults. Any unmapped fields are kept in the
 * IExtensible extension object across a round trip.
 */
namespace gamedef{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MissionDefine")]
  public class MissionDefine : global::ProtoBuf.IExtensible
  {
    private uint _ID;
    private string _Desc = string.Empty;
    private string _Operation = string.Empty;
    /// <summary>
    /// Stored as a uint, so 0 serves as both the unset value and the default. A row without this
    /// field can't be told apart from one that explicitly holds 0.
    /// </summary>
    private uint _LinkMissionID;
    /// <summary>
    /// Signed and encoded as TwosComplement, so a negative MissionType costs 10 varint bytes, while
    /// small positive values such as 3 cost 1.
    /// </summary>
    private int _MissionType;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ID
    {
      get { return _ID; }
      set { _ID = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Desc
    {
      get { return _Desc; }
      set { _Desc = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Operation", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Operation
    {
      get { return _Operation; }
      set { _Operation = value; }
    }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"LinkMissionID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint LinkMissionID
    {
      get { return _LinkMissionID; }
      set { _LinkMissionID = value; }
    }

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"MissionType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int MissionType
    {
      get { return _MissionType; }
      set { _MissionType = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MissionFile")]
  public class MissionFile : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Decoded rows are appended to this single readonly list, so reading twice into the same
    /// MissionFile accumulates both payloads.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MissionDefine> _Property = new global::System.Collections.Generic.List<MissionDefine>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MissionDefine> Property
    {
      get { return _Property; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
