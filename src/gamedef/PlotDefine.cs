/*
 * Defines the protobuf-net contract for plot rows and a PlotFile container that holds them as a
 * repeated tag-1 list. PlotDefine pairs a text Content with two uint link members, all optional
 * with zero or empty defaults that are skipped on write. Unmapped fields are held in the extension
 * object so they can be written back.
 */
namespace gamedef{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlotDefine")]
  public class PlotDefine : global::ProtoBuf.IExtensible
  {
    private uint _ID;
    /// <summary>
    /// LinkMechaID is a uint here, encoded as a varint; 0 is the default and is not written.
    /// </summary>
    private uint _LinkMechaID;
    private string _Content = string.Empty;
    /// <summary>
    /// LinkMonsterID holds its 0 default when a row omits it, so readers can't distinguish an
    /// absent link from an explicit 0.
    /// </summary>
    private uint _LinkMonsterID;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ID
    {
      get { return _ID; }
      set { _ID = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"LinkMechaID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint LinkMechaID
    {
      get { return _LinkMechaID; }
      set { _LinkMechaID = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Content", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Content
    {
      get { return _Content; }
      set { _Content = value; }
    }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"LinkMonsterID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint LinkMonsterID
    {
      get { return _LinkMonsterID; }
      set { _LinkMonsterID = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlotFile")]
  public class PlotFile : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Rows decoded from a payload are appended to this one readonly list, keeping their wire
    /// order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<PlotDefine> _Property = new global::System.Collections.Generic.List<PlotDefine>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PlotDefine> Property
    {
      get { return _Property; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
