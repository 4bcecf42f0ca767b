#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using scg = global::System.Collections.Generic;
namespace gamedef {

  #region Messages

  #region ClientConfig
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ClientConfig")]
  public partial class ClientConfig : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Starts as null and stays null unless the input carries field 1 or code assigns it. Because
    /// the declared default is null, protobuf-net writes nothing for it while it is unset, so
    /// readers of any sub-file here should expect null.
    /// </summary>
    private global::gamedef.ObstacleFile _Obstacle = null;
    /// <summary>
    /// The tag number, not the property name, identifies the field on the wire. Renumbering any of
    /// tags 1 to 19 would make data encoded under the old numbers decode into the wrong property or
    /// fall into the extension object.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Obstacle", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.ObstacleFile Obstacle {
      get { return _Obstacle; }
      set { _Obstacle = value; }
    }
    /// <summary>
    /// Tag 2. Like every sub-file here, it is replaced wholesale by assignment. When a second
    /// payload is merged into the same instance, protobuf-net merges into the existing object
    /// instead of replacing it.
    /// </summary>
    private global::gamedef.MechaFile _Mecha = null;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Mecha", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.MechaFile Mecha {
      get { return _Mecha; }
      set { _Mecha = value; }
    }
    private global::gamedef.SkillFile _Skill = null;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Skill", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.SkillFile Skill {
      get { return _Skill; }
      set { _Skill = value; }
    }
    private global::gamedef.PropFile _Prop = null;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Prop", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.PropFile Prop {
      get { return _Prop; }
      set { _Prop = value; }
    }
    private global::gamedef.VictorySettlementFile _VictorySettlement = null;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"VictorySettlement", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.VictorySettlementFile VictorySettlement {
      get { return _VictorySettlement; }
      set { _VictorySettlement = value; }
    }
    /// <summary>
    /// Tag 6. The tags run from 1 to 19 in declaration order with no gaps, so a new sub-file needs
    /// an unused number, such as 20.
    /// </summary>
    private global::gamedef.LevelFile _Level = null;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"Level", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.LevelFile Level {
      get { return _Level; }
      set { _Level = value; }
    }
    private global::gamedef.MonsterFile _Monster = null;
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"Monster", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.MonsterFile Monster {
      get { return _Monster; }
      set { _Monster = value; }
    }
    private global::gamedef.ShopFile _Shop = null;
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"Shop", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.ShopFile Shop {
      get { return _Shop; }
      set { _Shop = value; }
    }
    private global::gamedef.GameConfigFile _GameConfig = null;
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"GameConfig", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.GameConfigFile GameConfig {
      get { return _GameConfig; }
      set { _GameConfig = value; }
    }
    private global::gamedef.PlotFile _Plot = null;
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"Plot", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.PlotFile Plot {
      get { return _Plot; }
      set { _Plot = value; }
    }
    private global::gamedef.ItemFile _Item = null;
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"Item", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.ItemFile Item {
      get { return _Item; }
      set { _Item = value; }
    }
    private global::gamedef.SignFile _Sign = null;
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"Sign", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.SignFile Sign {
      get { return _Sign; }
      set { _Sign = value; }
    }
    private global::gamedef.TowerFile _Tower = null;
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"Tower", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.TowerFile Tower {
      get { return _Tower; }
      set { _Tower = value; }
    }
    private global::gamedef.PackageFile _Package = null;
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"Package", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.PackageFile Package {
      get { return _Package; }
      set { _Package = value; }
    }
    private global::gamedef.SpecialSkillFile _SpecialSkill = null;
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"SpecialSkill", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.SpecialSkillFile SpecialSkill {
      get { return _SpecialSkill; }
      set { _SpecialSkill = value; }
    }
    private global::gamedef.MissionFile _Mission = null;
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"Mission", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.MissionFile Mission {
      get { return _Mission; }
      set { _Mission = value; }
    }
    private global::gamedef.DailyTaskFile _DailyTask = null;
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"DailyTask", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.DailyTaskFile DailyTask {
      get { return _DailyTask; }
      set { _DailyTask = value; }
    }
    /// <summary>
    /// Tag 18. The property type and the wire name share the same casing, so this key appears
    /// exactly as written in any text or debug form of the contract.
    /// </summary>
    private global::gamedef.I18nFile _I18n = null;
    [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"I18n", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.I18nFile I18n {
      get { return _I18n; }
      set { _I18n = value; }
    }
    /// <summary>
    /// Tag 19, the highest tag in this message. The decoder handles fields in the order they arrive
    /// on the wire, so it does not need them to be sorted.
    /// </summary>
    private global::gamedef.GameGuideFile _GameGuide = null;
    [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"GameGuide", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::gamedef.GameGuideFile GameGuide {
      get { return _GameGuide; }
      set { _GameGuide = value; }
    }
    /// <summary>
    /// This stays null until protobuf-net or a caller asks for it with createIfMissing true. The
    /// static helper then creates it through the ref parameter and stores it here, so unknown
    /// fields are buffered only when some are present.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// This is an explicit interface implementation, so it is reachable only through an IExtensible
    /// reference, not through a ClientConfig variable.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  #endregion

  #region TowerDefine
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TowerDefine")]
  public partial class TowerDefine : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Written as a plain varint because the data format is TwosComplement. The value 0 equals the
    /// declared default and is not written, so a row with ID 0 looks, after a round trip, just like
    /// a row with no ID.
    /// </summary>
    private uint _ID = default(uint);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ID {
      get { return _ID; }
      set { _ID = value; }
    }
    /// <summary>
    /// An empty string matches the DefaultValue and is not written. An absent name and an empty
    /// name therefore decode the same way, as "" rather than null.
    /// </summary>
    private string _Name = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Name {
      get { return _Name; }
      set { _Name = value; }
    }
    private string _NameIcon = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"NameIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string NameIcon {
      get { return _NameIcon; }
      set { _NameIcon = value; }
    }
    private string _HeadIcon = "";
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"HeadIcon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string HeadIcon {
      get { return _HeadIcon; }
      set { _HeadIcon = value; }
    }
    private string _ModelRes = "";
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"ModelRes", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ModelRes {
      get { return _ModelRes; }
      set { _ModelRes = value; }
    }
    /// <summary>
    /// A signed int with TwosComplement encoding. Negative values are sign-extended to 64 bits on
    /// the wire: -1 takes ten bytes, while 5 takes one.
    /// </summary>
    private int _MaxLevel = default(int);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"MaxLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int MaxLevel {
      get { return _MaxLevel; }
      set { _MaxLevel = value; }
    }
    /// <summary>
    /// Defaults to 0 like every int field here, so rows that never set it all share the same value,
    /// 0.
    /// </summary>
    private int _SortIndex = default(int);
    [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"SortIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int SortIndex {
      get { return _SortIndex; }
      set { _SortIndex = value; }
    }
    /// <summary>
    /// Tags 8 and 9 hold plain integer stats. Zero is never written, so a decoded 0 cannot tell an
    /// explicit zero from a missing value.
    /// </summary>
    private int _HP = default(int);
    [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"HP", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int HP {
      get { return _HP; }
      set { _HP = value; }
    }
    private int _Atk = default(int);
    [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"Atk", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int Atk {
      get { return _Atk; }
      set { _Atk = value; }
    }
    /// <summary>
    /// Stored as text rather than as a number, so decoding does no numeric range or format check on
    /// this value.
    /// </summary>
    private string _Power = "";
    [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"Power", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Power {
      get { return _Power; }
      set { _Power = value; }
    }
    private string _Desc = "";
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"Desc", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Desc {
      get { return _Desc; }
      set { _Desc = value; }
    }
    private string _TowerDesc = "";
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"TowerDesc", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string TowerDesc {
      get { return _TowerDesc; }
      set { _TowerDesc = value; }
    }
    /// <summary>
    /// Also text, at tag 13. Whatever structure the string has is opaque to the serializer and
    /// passes through unchanged.
    /// </summary>
    private string _Cost = "";
    [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"Cost", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Cost {
      get { return _Cost; }
      set { _Cost = value; }
    }
    /// <summary>
    /// An unsigned link at tag 14. It shares varint encoding with int fields for non-negative
    /// values, so 7 encodes the same whether the field is uint or int.
    /// </summary>
    private uint _UpMaxLinkID = default(uint);
    [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"UpMaxLinkID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint UpMaxLinkID {
      get { return _UpMaxLinkID; }
      set { _UpMaxLinkID = value; }
    }
    private uint _BuyLinkID = default(uint);
    [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"BuyLinkID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint BuyLinkID {
      get { return _BuyLinkID; }
      set { _BuyLinkID = value; }
    }
    /// <summary>
    /// Unlike the two uint link IDs before it, this one is signed, so it can hold negative values.
    /// Those take ten bytes on the wire.
    /// </summary>
    private int _LockLinkID = default(int);
    [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"LockLinkID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int LockLinkID {
      get { return _LockLinkID; }
      set { _LockLinkID = value; }
    }
    /// <summary>
    /// Tag 17, the last declared field of TowerDefine. Tags above 17 from newer data land in the
    /// extension object below.
    /// </summary>
    private string _LockDesc = "";
    [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"LockDesc", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string LockDesc {
      get { return _LockDesc; }
      set { _LockDesc = value; }
    }
    /// <summary>
    /// Each message instance keeps its own unknown-field buffer. Copying properties into a new
    /// TowerDefine does not carry these fields along.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  #endregion

  #region TowerFile
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TowerFile")]
  public partial class TowerFile : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The field is readonly and the property has only a getter, so protobuf-net adds decoded rows
    /// to this existing list. Deserializing into an instance that already holds rows appends to
    /// them instead of replacing them. Rows keep their wire order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<global::gamedef.TowerDefine> _Property = new global::System.Collections.Generic.List<global::gamedef.TowerDefine>();
    /// <summary>
    /// A repeated message field, so it has neither IsRequired nor DefaultValue. An empty list
    /// writes nothing, and each row is written as its own length-prefixed entry under tag 1.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<global::gamedef.TowerDefine> Property {
      get { return _Property; }
    }
  
    /// <summary>
    /// Unknown fields at the file level, outside the row list, are kept here separately from any
    /// unknown fields inside each TowerDefine.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  #endregion

  #region VictorySettlementDefine
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VictorySettlementDefine")]
  public partial class VictorySettlementDefine : global::ProtoBuf.IExtensible {
    /// <summary>
    /// The row key, written as a varint. A 0 here is omitted on the wire, the same as the ID in
    /// TowerDefine.
    /// </summary>
    private uint _ID = default(uint);
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint ID {
      get { return _ID; }
      set { _ID = value; }
    }
    /// <summary>
    /// Kept as free text, so decoding does not check it against any fixed set of values.
    /// </summary>
    private string _Type = "";
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Type", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Type {
      get { return _Type; }
      set { _Type = value; }
    }
    /// <summary>
    /// Also text. Any formula or rule carried in it is not interpreted during decoding.
    /// </summary>
    private string _Algorithm = "";
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Algorithm", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Algorithm {
      get { return _Algorithm; }
      set { _Algorithm = value; }
    }
    /// <summary>
    /// An empty icon name is not written and decodes back as "".
    /// </summary>
    private string _IconName = "";
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string IconName {
      get { return _IconName; }
      set { _IconName = value; }
    }
    /// <summary>
    /// Lazily filled by the static Extensible helper, like the other messages here.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  #endregion

  #region VictorySettlementFile
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VictorySettlementFile")]
  public partial class VictorySettlementFile : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Same append-only list pattern as TowerFile: the list is never reassigned, so callers can
    /// hold on to the reference across a deserialize-into call on the same instance.
    /// </summary>
    private readonly global::System.Collections.Generic.List<global::gamedef.VictorySettlementDefine> _Property = new global::System.Collections.Generic.List<global::gamedef.VictorySettlementDefine>();
    /// <summary>
    /// Tag 1 is the only declared field, so this message is a bare container for its rows.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<global::gamedef.VictorySettlementDefine> Property {
      get { return _Property; }
    }
  
    /// <summary>
    /// Buffers any fields other than tag 1, so a newer payload with extra file-level data survives
    /// being decoded and written back.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  #endregion
  #endregion

}

#endregion Designer generated code
