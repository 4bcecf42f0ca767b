/*
 * Defines the protobuf-net contract for package rows and a PackageFile container that holds them
 * as a repeated list under tag 1. PackageDefine maps 13 optional members, tags 1 through 13, onto
 * backing fields. Several link members are strings rather than numbers. Defaults of "", 0 and
 * false are omitted on write and restored on read. Unknown fields survive through the IExtensible
 * extension object.
 */
namespace gamedef{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PackageDefine")]
  public class PackageDefine : global::ProtoBuf.IExtensible
  {
    private uint _ID;
    private string _Name = string.Empty;
    /// <summary>
    /// The Link*ID string members are written as opaque length-prefixed text. This type does not
    /// split or convert them, so any list or number format inside them is handled by whoever reads
    /// the property.
    /// </summary>
    private string _LinkPropID = string.Empty;
    private string _LinkItemID = string.Empty;
    /// <summary>
    /// Here LinkMechaID is a string, whereas PlotDefine declares a member of the same name as uint.
    /// Code copying between the two must convert explicitly.
    /// </summary>
    private string _LinkMechaID = string.Empty;
    private int _HostType;
    /// <summary>
    /// LimitInterval is a 4-byte fixed float with a default of 0, so an unset interval and an
    /// explicit 0 are identical after a round trip.
    /// </summary>
    private float _LimitInterval;
    private string _NameIcon = string.Empty;
    private string _Desc = string.Empty;
    /// <summary>
    /// LinkShopID is a uint varint; 0 is the default and is omitted, so it cannot mark "present but
    /// zero".
    /// </summary>
    private uint _LinkShopID;
    private string _LinkMapSkillID = string.Empty;
    /// <summary>
    /// IsRepeat encodes as a one-byte varint when true and is omitted when false.
    /// </summary>
    private bool _IsRepeat;
    /// <summary>
    /// AllSort is kept as raw text; no ordering is applied by this contract.
    /// </summary>
    private string _AllSort = string.Empty;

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

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"LinkPropID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string LinkPropID
    {
      get { return _LinkPropID; }
      set { _LinkPropID = value; }
    }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"LinkItemID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string LinkItemID
    {
      get { return _LinkItemID; }
      set { _LinkItemID = value; }
    }

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"LinkMechaID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string LinkMechaID
    {
      get { return _LinkMechaID; }
      set { _LinkMechaID = value; }
    }

    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"HostType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int HostType
    {
      get { return _HostType; }
      set { _HostType = value; }
    }

    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"LimitInterval", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(float))]
    public float LimitInterval
    {
      get { return _LimitInterval; }
      set { _LimitInterval = value; }
    }

    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"NameIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string NameIcon
    {
      get { return _NameIcon; }
      set { _NameIcon = value; }
    }

    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Desc
    {
      get { return _Desc; }
      set { _Desc = value; }
    }

    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"LinkShopID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint LinkShopID
    {
      get { return _LinkShopID; }
      set { _LinkShopID = value; }
    }

    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"LinkMapSkillID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string LinkMapSkillID
    {
      get { return _LinkMapSkillID; }
      set { _LinkMapSkillID = value; }
    }

    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"IsRepeat", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsRepeat
    {
      get { return _IsRepeat; }
      set { _IsRepeat = value; }
    }

    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"AllSort", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string AllSort
    {
      get { return _AllSort; }
      set { _AllSort = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PackageFile")]
  public class PackageFile : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// No setter exists, so protobuf-net fills this readonly list in place; reusing a PackageFile
    /// instance for a second read appends rather than replaces.
    /// </summary>
    private readonly global::System.Collections.Generic.List<PackageDefine> _Property = new global::System.Collections.Generic.List<PackageDefine>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<PackageDefine> Property
    {
      get { return _Property; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
