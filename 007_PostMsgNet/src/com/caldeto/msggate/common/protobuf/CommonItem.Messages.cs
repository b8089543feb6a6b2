/*
 * Declares the protobuf message types exchanged with the gateway. Each has a nested Builder that
 * fills one private instance through Set and Add calls. WriteTo emits singular fields only when
 * their has-flag is set, in ascending field-number order, and emits repeated fields as one entry
 * per element. MergeFrom reads tags until ReadTag returns 0, dispatches on the field number and
 * passes any other number to SkipLastField. Nested messages travel as length-delimited byte
 * blocks: the writer embeds the child's ToByteArray output and the reader rebuilds the child with
 * ParseFrom. MTClientHandler and UUIDUtils build Account, UUID, BizMeta, MsgContent, MsgItem and
 * GroupPack; the other packs hold a repeated field 1 of StateItem, MOTicket or RespItem.
 */
#pragma warning disable 1591, 0612
#region Designer generated code

// Message classes of CommonItem.proto (schema held by CommonItem.Descriptor); only the fields the code uses.
// CONTACT_ERROR and MEG_ERROR are client-side results (-3, -5 as 011 SmSSend reads them), not in the schema.
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbx = global::Google.Protobuf;
using scg = global::System.Collections.Generic;
namespace com.caldeto.msggate.common.protobuf {

  /// <summary>
  /// Signed result codes, with SUCCESS as 0 and every failure negative. A received number with no
  /// name here, such as -4, still casts to Result and simply matches no member.
  /// </summary>
  public enum Result {
    SUCCESS = 0,
    INVALID_ACCOUNT = -1,
    INVALID_PARAM = -2,
    CONTACT_ERROR = -3,
    MEG_ERROR = -5,
    ACCOUNT_NOT_EXIST_OR_WRONG_PIN = -6,
    INNER_ERROR = -99,
  }

  /// <summary>
  /// Selects the kind of an ORequest. MTClientHandler's CreateRequest takes it as a parameter,
  /// while CreateLoginORequest and two CreateRequest overloads fix LOGIN, MO and MODIFY_PWD
  /// themselves. The numbers 1 and 2 carry no name.
  /// </summary>
  public enum OMsgType {
    LOGIN = 0,
    RESP = 3,
    REPORT = 4,
    MO = 5,
    FIND_RESP = 6,
    FIND_REPORT = 7,
    ACCOUNT_INFO = 8,
    MODIFY_PWD = 9,
    BIZ_TYPE = 10,
  }

  public sealed partial class Account : pb::GeneratedMessage<Account, Account.Builder> {
    /// <summary>
    /// Shared instance on which neither field was ever set, so Name and Password read as empty
    /// strings and IsInitialized is false.
    /// </summary>
    private static readonly Account defaultInstance = new Account();
    public static Account DefaultInstance {
      get { return defaultInstance; }
    }

    /// <summary>
    /// Set only by SetName. Since name_ already starts as an empty string, this flag rather than
    /// the text decides whether WriteTo emits field 1, so an explicitly empty name is still sent.
    /// </summary>
    private bool hasName;
    private string name_ = "";
    public string Name {
      get { return name_; }
    }

    private bool hasPassword;
    private string password_ = "";
    public string Password {
      get { return password_; }
    }

    /// <summary>
    /// Both the name and the password are required; an Account given only one of them reports
    /// false.
    /// </summary>
    public override bool IsInitialized {
      get { return hasName && hasPassword; }
    }

    /// <summary>
    /// Each present field becomes a tag byte, a varint length and the UTF-8 text. Name "ab" with
    /// password "c" writes 0A 02 61 62 12 01 63, field 1 first.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasName) {
        output.WriteTag(1, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(name_);
      }
      if (hasPassword) {
        output.WriteTag(2, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(password_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<Account, Builder> {
      /// <summary>
      /// The one message instance this builder writes into. Every setter changes it in place and
      /// returns the builder, so calls can be chained as MTClientHandler does.
      /// </summary>
      private readonly Account result = new Account();
      protected override Account MessageBeingBuilt {
        get { return result; }
      }

      public Builder SetName(string value) {
        // Null is refused before any flag changes, so a has-flag is never true with a null value.
        // MTClientHandler.CreateAccount therefore throws for an account whose name or password is
        // null.
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasName = true;
        result.name_ = value;
        return this;
      }

      public Builder SetPassword(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasPassword = true;
        result.password_ = value;
        return this;
      }

      /// <summary>
      /// Reads until ReadTag returns 0 at the end of input. A field number that appears twice keeps
      /// its last value, because the setter overwrites it.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              SetName(input.ReadString());
              break;
            case 2:
              SetPassword(input.ReadString());
              break;
            default:
              // Unknown field numbers are skipped and not stored, so a parsed Account written out
              // again by WriteTo carries only fields 1 and 2.
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class UUID : pb::GeneratedMessage<UUID, UUID.Builder> {
    /// <summary>
    /// Shared empty UUID with both halves 0 and unset. StateItem.BatchID and RespItem.BatchID
    /// return it when no batch id was read.
    /// </summary>
    private static readonly UUID defaultInstance = new UUID();
    public static UUID DefaultInstance {
      get { return defaultInstance; }
    }

    /// <summary>
    /// The 128-bit id is kept as two signed longs. UUIDUtils packs the first eight bytes of the id
    /// big-endian into this half and the last eight into leastsigbits_.
    /// </summary>
    private bool hasMostsigbits;
    private long mostsigbits_ = 0L;
    public long Mostsigbits {
      get { return mostsigbits_; }
    }

    private bool hasLeastsigbits;
    private long leastsigbits_ = 0L;
    public long Leastsigbits {
      get { return leastsigbits_; }
    }

    /// <summary>
    /// Both halves must have been set, even when a half is 0.
    /// </summary>
    public override bool IsInitialized {
      get { return hasMostsigbits && hasLeastsigbits; }
    }

    /// <summary>
    /// Both halves go out as int64 varints. A half with its top bit set is negative and takes 10
    /// bytes, while 0 takes one, so with tags a full UUID occupies between 4 and 22 bytes.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasMostsigbits) {
        output.WriteTag(1, pbx::WireFormat.WireType.Varint);
        output.WriteInt64(mostsigbits_);
      }
      if (hasLeastsigbits) {
        output.WriteTag(2, pbx::WireFormat.WireType.Varint);
        output.WriteInt64(leastsigbits_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<UUID, Builder> {
      private readonly UUID result = new UUID();
      protected override UUID MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// A value-type setter needs no null check; any value, 0 included, marks the half as present.
      /// </summary>
      public Builder SetMostsigbits(long value) {
        result.hasMostsigbits = true;
        result.mostsigbits_ = value;
        return this;
      }

      public Builder SetLeastsigbits(long value) {
        result.hasLeastsigbits = true;
        result.leastsigbits_ = value;
        return this;
      }

      /// <summary>
      /// Field 1 fills the high half and field 2 the low half, matching WriteTo, so parsing and
      /// writing are inverses for these two fields.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              SetMostsigbits(input.ReadInt64());
              break;
            case 2:
              SetLeastsigbits(input.ReadInt64());
              break;
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class MediaItem : pb::GeneratedMessage<MediaItem, MediaItem.Builder> {
    /// <summary>
    /// MediaItem keeps no field: IsInitialized is always true, WriteTo writes nothing, and any
    /// input is discarded on parsing.
    /// </summary>
    public override bool IsInitialized {
      get { return true; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
    }

    public sealed partial class Builder : pb::GeneratedBuilder<MediaItem, Builder> {
      private readonly MediaItem result = new MediaItem();
      protected override MediaItem MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// Every tag reaches the default branch, so the loop only steps over each field until the
      /// input ends; bytes parsed into a MediaItem leave it empty.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class MsgContent : pb::GeneratedMessage<MsgContent, MsgContent.Builder> {
    /// <summary>
    /// Handed out by MsgItem.Content whenever the item has no content, so a reader gets an empty
    /// string instead of null.
    /// </summary>
    private static readonly MsgContent defaultInstance = new MsgContent();
    public static MsgContent DefaultInstance {
      get { return defaultInstance; }
    }

    /// <summary>
    /// Tells unset content apart from content set to an empty string; WriteTo looks only at this
    /// flag.
    /// </summary>
    private bool hasContent;
    private string content_ = "";
    public string Content {
      get { return content_; }
    }

    /// <summary>
    /// The text is the one required field; MTClientHandler sets it for every item it builds.
    /// </summary>
    public override bool IsInitialized {
      get { return hasContent; }
    }

    /// <summary>
    /// The text is written under field number 2, not 1, and MergeFrom reads it back from 2. The
    /// content "hi" encodes as 12 02 68 69.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasContent) {
        output.WriteTag(2, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(content_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<MsgContent, Builder> {
      private readonly MsgContent result = new MsgContent();
      protected override MsgContent MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// Throws on null, so MessageData.Content must be non-null for CreateMsgRequest to succeed.
      /// </summary>
      public Builder SetContent(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasContent = true;
        result.content_ = value;
        return this;
      }

      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 2:
              SetContent(input.ReadString());
              break;
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class MsgItem : pb::GeneratedMessage<MsgItem, MsgItem.Builder> {
    private bool hasPhone;
    private string phone_ = "";
    public string Phone {
      get { return phone_; }
    }

    private bool hasContent;
    /// <summary>
    /// Holds the nested message object, not its bytes. It stays null until SetContent, and the
    /// Content getter replaces null with MsgContent.DefaultInstance.
    /// </summary>
    private global::com.caldeto.msggate.common.protobuf.MsgContent content_;
    public global::com.caldeto.msggate.common.protobuf.MsgContent Content {
      get { return content_ ?? global::com.caldeto.msggate.common.protobuf.MsgContent.DefaultInstance; }
    }

    private bool hasCustomMsgID;
    private string customMsgID_ = "";
    public string CustomMsgID {
      get { return customMsgID_; }
    }

    private bool hasCustomNum;
    private string customNum_ = "";
    public string CustomNum {
      get { return customNum_; }
    }

    private bool hasVipFlag;
    private bool vipFlag_ = false;
    public bool VipFlag {
      get { return vipFlag_; }
    }

    /// <summary>
    /// Only the phone is required, so an item without content still reports initialized;
    /// MTClientHandler sets both for each message.
    /// </summary>
    public override bool IsInitialized {
      get { return hasPhone; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasPhone) {
        output.WriteTag(1, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(phone_);
      }
      // The nested content is serialized on its own and embedded as a length-delimited block. With
      // content "hi", the inner bytes 12 02 68 69 are written as 12 04 12 02 68 69.
      if (hasContent) {
        output.WriteTag(2, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(content_.ToByteArray()));
      }
      // Optional strings are written only after their setter ran. CreateMsgRequest calls those
      // setters only for non-null values, so a null custom id leaves field 3 out entirely.
      if (hasCustomMsgID) {
        output.WriteTag(3, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(customMsgID_);
      }
      if (hasCustomNum) {
        output.WriteTag(4, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(customNum_);
      }
      // Presence comes from hasVipFlag, not from the value, so an explicit false is still sent as
      // 28 00. CreateMsgRequest always sets this flag.
      if (hasVipFlag) {
        output.WriteTag(5, pbx::WireFormat.WireType.Varint);
        output.WriteBool(vipFlag_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<MsgItem, Builder> {
      private readonly MsgItem result = new MsgItem();
      protected override MsgItem MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// Phone must be non-null or the builder throws, which aborts the whole CreateMsgRequest
      /// loop.
      /// </summary>
      public Builder SetPhone(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasPhone = true;
        result.phone_ = value;
        return this;
      }

      public Builder SetContent(global::com.caldeto.msggate.common.protobuf.MsgContent value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasContent = true;
        result.content_ = value;
        return this;
      }

      public Builder SetCustomMsgID(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasCustomMsgID = true;
        result.customMsgID_ = value;
        return this;
      }

      public Builder SetCustomNum(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasCustomNum = true;
        result.customNum_ = value;
        return this;
      }

      public Builder SetVipFlag(bool value) {
        result.hasVipFlag = true;
        result.vipFlag_ = value;
        return this;
      }

      /// <summary>
      /// Each field number maps back to its setter in the same numbering WriteTo uses, from 1 for
      /// the phone through 5 for the VIP flag.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              SetPhone(input.ReadString());
              break;
            case 2:
              // The bytes of field 2 are parsed as a separate MsgContent, reversing the embedding
              // done in WriteTo.
              SetContent(global::com.caldeto.msggate.common.protobuf.MsgContent.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            case 3:
              SetCustomMsgID(input.ReadString());
              break;
            case 4:
              SetCustomNum(input.ReadString());
              break;
            case 5:
              SetVipFlag(input.ReadBool());
              break;
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class BizMeta : pb::GeneratedMessage<BizMeta, BizMeta.Builder> {
    /// <summary>
    /// Shared instance with every field 0 and unset, so its IsInitialized is false.
    /// </summary>
    private static readonly BizMeta defaultInstance = new BizMeta();
    public static BizMeta DefaultInstance {
      get { return defaultInstance; }
    }

    /// <summary>
    /// BizMeta fields are plain numbers without an enum. CreateMsgRequest copies all of them except
    /// msgCount straight from MTPack.
    /// </summary>
    private bool hasSendType;
    private int sendType_ = 0;
    public int SendType {
      get { return sendType_; }
    }

    private bool hasMsgType;
    private int msgType_ = 0;
    public int MsgType {
      get { return msgType_; }
    }

    private bool hasBizType;
    private int bizType_ = 0;
    public int BizType {
      get { return bizType_; }
    }

    /// <summary>
    /// CreateMsgRequest fills this from the length of the message array, so it equals the number of
    /// items in the GroupPack sent alongside.
    /// </summary>
    private bool hasMsgCount;
    private int msgCount_ = 0;
    public int MsgCount {
      get { return msgCount_; }
    }

    private bool hasPriority;
    private int priority_ = 0;
    public int Priority {
      get { return priority_; }
    }

    private bool hasLevel;
    private int level_ = 0;
    public int Level {
      get { return level_; }
    }

    private bool hasScheduleTime;
    private long scheduleTime_ = 0L;
    public long ScheduleTime {
      get { return scheduleTime_; }
    }

    private bool hasDeadline;
    private long deadline_ = 0L;
    public long Deadline {
      get { return deadline_; }
    }

    private bool hasBoeTime;
    private long boeTime_ = 0L;
    public long BoeTime {
      get { return boeTime_; }
    }

    private bool hasEoeTime;
    private long eoeTime_ = 0L;
    public long EoeTime {
      get { return eoeTime_; }
    }

    /// <summary>
    /// Only sendType and bizType are required. CreateMsgRequest sets all ten fields, so the BizMeta
    /// it builds always reports true.
    /// </summary>
    public override bool IsInitialized {
      get { return hasSendType && hasBizType; }
    }

    /// <summary>
    /// Field numbers are not contiguous: 1 to 4, 7, 9 and 13 to 16. Numbers 5, 6, 8 and 10 to 12
    /// are never written; on input they fall through to SkipLastField and are lost.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasSendType) {
        output.WriteTag(1, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(sendType_);
      }
      if (hasMsgType) {
        output.WriteTag(2, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(msgType_);
      }
      if (hasBizType) {
        output.WriteTag(3, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(bizType_);
      }
      if (hasMsgCount) {
        output.WriteTag(4, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(msgCount_);
      }
      // Since CreateMsgRequest calls every setter, zero values are sent too: priority 0 goes out
      // as 38 00.
      if (hasPriority) {
        output.WriteTag(7, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(priority_);
      }
      if (hasLevel) {
        output.WriteTag(9, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(level_);
      }
      // The long times are sign-extended when negative, so -1 takes ten varint bytes plus the tag,
      // while 0 takes one byte plus the tag.
      if (hasScheduleTime) {
        output.WriteTag(13, pbx::WireFormat.WireType.Varint);
        output.WriteInt64(scheduleTime_);
      }
      if (hasDeadline) {
        output.WriteTag(14, pbx::WireFormat.WireType.Varint);
        output.WriteInt64(deadline_);
      }
      if (hasBoeTime) {
        output.WriteTag(15, pbx::WireFormat.WireType.Varint);
        output.WriteInt64(boeTime_);
      }
      // Field 16 is the first whose tag needs two bytes: (16 << 3) | 0 is 128, encoded as 80 01.
      if (hasEoeTime) {
        output.WriteTag(16, pbx::WireFormat.WireType.Varint);
        output.WriteInt64(eoeTime_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<BizMeta, Builder> {
      private readonly BizMeta result = new BizMeta();
      protected override BizMeta MessageBeingBuilt {
        get { return result; }
      }

      public Builder SetSendType(int value) {
        result.hasSendType = true;
        result.sendType_ = value;
        return this;
      }

      public Builder SetMsgType(int value) {
        result.hasMsgType = true;
        result.msgType_ = value;
        return this;
      }

      public Builder SetBizType(int value) {
        result.hasBizType = true;
        result.bizType_ = value;
        return this;
      }

      /// <summary>
      /// Any int is accepted, including 0 for an empty message array.
      /// </summary>
      public Builder SetMsgCount(int value) {
        result.hasMsgCount = true;
        result.msgCount_ = value;
        return this;
      }

      public Builder SetPriority(int value) {
        result.hasPriority = true;
        result.priority_ = value;
        return this;
      }

      public Builder SetLevel(int value) {
        result.hasLevel = true;
        result.level_ = value;
        return this;
      }

      public Builder SetScheduleTime(long value) {
        result.hasScheduleTime = true;
        result.scheduleTime_ = value;
        return this;
      }

      public Builder SetDeadline(long value) {
        result.hasDeadline = true;
        result.deadline_ = value;
        return this;
      }

      public Builder SetBoeTime(long value) {
        result.hasBoeTime = true;
        result.boeTime_ = value;
        return this;
      }

      public Builder SetEoeTime(long value) {
        result.hasEoeTime = true;
        result.eoeTime_ = value;
        return this;
      }

      /// <summary>
      /// Each case calls the matching setter, so a parsed BizMeta has a has-flag set exactly for
      /// the fields present in the input.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              SetSendType(input.ReadInt32());
              break;
            case 2:
              SetMsgType(input.ReadInt32());
              break;
            case 3:
              SetBizType(input.ReadInt32());
              break;
            case 4:
              SetMsgCount(input.ReadInt32());
              break;
            case 7:
              SetPriority(input.ReadInt32());
              break;
            case 9:
              SetLevel(input.ReadInt32());
              break;
            case 13:
              SetScheduleTime(input.ReadInt64());
              break;
            case 14:
              SetDeadline(input.ReadInt64());
              break;
            case 15:
              SetBoeTime(input.ReadInt64());
              break;
            case 16:
              SetEoeTime(input.ReadInt64());
              break;
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class MassPack : pb::GeneratedMessage<MassPack, MassPack.Builder> {
    /// <summary>
    /// MassPack keeps no field either: it is always initialized, serializes to zero bytes, and
    /// parsing discards everything it reads.
    /// </summary>
    public override bool IsInitialized {
      get { return true; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
    }

    public sealed partial class Builder : pb::GeneratedBuilder<MassPack, Builder> {
      private readonly MassPack result = new MassPack();
      protected override MassPack MessageBeingBuilt {
        get { return result; }
      }

      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class GroupPack : pb::GeneratedMessage<GroupPack, GroupPack.Builder> {
    /// <summary>
    /// Items are kept in the order they were added. ItemsList returns this stored list object
    /// itself, and ItemsCount returns its count.
    /// </summary>
    private pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.MsgItem> items_ = new pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.MsgItem>();
    public scg::IList<global::com.caldeto.msggate.common.protobuf.MsgItem> ItemsList {
      get { return items_; }
    }
    public int ItemsCount {
      get { return items_.Count; }
    }
    /// <summary>
    /// Indexes the list directly, with no range check of its own.
    /// </summary>
    public global::com.caldeto.msggate.common.protobuf.MsgItem GetItems(int index) {
      return items_[index];
    }

    public override bool IsInitialized {
      get { return true; }
    }

    /// <summary>
    /// Writes one field-1 entry per item, in list order, each holding the item's own serialization;
    /// a pack with no items writes zero bytes. CreateMsgRequest stores this output as the GroupMsg
    /// bytes of the TRequest.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      foreach (global::com.caldeto.msggate.common.protobuf.MsgItem element in items_) {
        output.WriteTag(1, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(element.ToByteArray()));
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<GroupPack, Builder> {
      private readonly GroupPack result = new GroupPack();
      protected override GroupPack MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// Appends without looking for duplicates: the same MsgItem added twice is written twice.
      /// </summary>
      public Builder AddItems(global::com.caldeto.msggate.common.protobuf.MsgItem value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.items_.Add(value);
        return this;
      }

      /// <summary>
      /// Every field-1 occurrence is parsed into a MsgItem and appended. Items come back in wire
      /// order, and merging into a builder that already holds items adds to them.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              AddItems(global::com.caldeto.msggate.common.protobuf.MsgItem.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class MassFrame : pb::GeneratedMessage<MassFrame, MassFrame.Builder> {
    /// <summary>
    /// MassFrame, like MediaItem, has no field: its WriteTo is empty and its MergeFrom skips
    /// everything.
    /// </summary>
    public override bool IsInitialized {
      get { return true; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
    }

    public sealed partial class Builder : pb::GeneratedBuilder<MassFrame, Builder> {
      private readonly MassFrame result = new MassFrame();
      protected override MassFrame MessageBeingBuilt {
        get { return result; }
      }

      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class GroupFrame : pb::GeneratedMessage<GroupFrame, GroupFrame.Builder> {
    /// <summary>
    /// GroupFrame has no field, is always initialized and serializes to zero bytes.
    /// </summary>
    public override bool IsInitialized {
      get { return true; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
    }

    public sealed partial class Builder : pb::GeneratedBuilder<GroupFrame, Builder> {
      private readonly GroupFrame result = new GroupFrame();
      protected override GroupFrame MessageBeingBuilt {
        get { return result; }
      }

      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class Ticket : pb::GeneratedMessage<Ticket, Ticket.Builder> {
    /// <summary>
    /// Ticket has no field; any parsed input is skipped and dropped.
    /// </summary>
    public override bool IsInitialized {
      get { return true; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
    }

    public sealed partial class Builder : pb::GeneratedBuilder<Ticket, Builder> {
      private readonly Ticket result = new Ticket();
      protected override Ticket MessageBeingBuilt {
        get { return result; }
      }

      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class StateItem : pb::GeneratedMessage<StateItem, StateItem.Builder> {
    /// <summary>
    /// The message ID and destination phone are strings, the two times are longs and the state is
    /// an int.
    /// </summary>
    private bool hasMsgID;
    private string msgID_ = "";
    public string MsgID {
      get { return msgID_; }
    }

    private bool hasSubmitTime;
    private long submitTime_ = 0L;
    public long SubmitTime {
      get { return submitTime_; }
    }

    private bool hasDoneTime;
    private long doneTime_ = 0L;
    public long DoneTime {
      get { return doneTime_; }
    }

    private bool hasState;
    private int state_ = 0;
    public int State {
      get { return state_; }
    }

    private bool hasDestPhone;
    private string destPhone_ = "";
    public string DestPhone {
      get { return destPhone_; }
    }

    private bool hasOriginResult;
    private string originResult_ = "";
    public string OriginResult {
      get { return originResult_; }
    }

    private bool hasBatchID;
    /// <summary>
    /// The nested UUID stays null until SetBatchID. Until then BatchID returns
    /// UUID.DefaultInstance, whose halves are both 0.
    /// </summary>
    private global::com.caldeto.msggate.common.protobuf.UUID batchID_;
    public global::com.caldeto.msggate.common.protobuf.UUID BatchID {
      get { return batchID_ ?? global::com.caldeto.msggate.common.protobuf.UUID.DefaultInstance; }
    }

    private bool hasCustomMsgID;
    private string customMsgID_ = "";
    public string CustomMsgID {
      get { return customMsgID_; }
    }

    private bool hasReserve;
    private string reserve_ = "";
    public string Reserve {
      get { return reserve_; }
    }

    /// <summary>
    /// Six fields must be present. batchID, customMsgID and reserve are optional, and an item
    /// lacking them still reports initialized.
    /// </summary>
    public override bool IsInitialized {
      get { return hasMsgID && hasSubmitTime && hasDoneTime && hasState && hasDestPhone && hasOriginResult; }
    }

    /// <summary>
    /// Emits fields in ascending number order. Field 6 is never written, so originResult follows
    /// destPhone directly as field 7.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasMsgID) {
        output.WriteTag(1, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(msgID_);
      }
      if (hasSubmitTime) {
        output.WriteTag(2, pbx::WireFormat.WireType.Varint);
        output.WriteInt64(submitTime_);
      }
      if (hasDoneTime) {
        output.WriteTag(3, pbx::WireFormat.WireType.Varint);
        output.WriteInt64(doneTime_);
      }
      if (hasState) {
        output.WriteTag(4, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(state_);
      }
      if (hasDestPhone) {
        output.WriteTag(5, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(destPhone_);
      }
      if (hasOriginResult) {
        output.WriteTag(7, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(originResult_);
      }
      // The batch id is embedded the same way as MsgItem's content: the UUID's own bytes go into a
      // length-delimited field 8.
      if (hasBatchID) {
        output.WriteTag(8, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(batchID_.ToByteArray()));
      }
      if (hasCustomMsgID) {
        output.WriteTag(9, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(customMsgID_);
      }
      if (hasReserve) {
        output.WriteTag(10, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(reserve_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<StateItem, Builder> {
      private readonly StateItem result = new StateItem();
      protected override StateItem MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// String setters here refuse null just as in the other messages, so a has-flag is never true
      /// with a null string.
      /// </summary>
      public Builder SetMsgID(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasMsgID = true;
        result.msgID_ = value;
        return this;
      }

      public Builder SetSubmitTime(long value) {
        result.hasSubmitTime = true;
        result.submitTime_ = value;
        return this;
      }

      public Builder SetDoneTime(long value) {
        result.hasDoneTime = true;
        result.doneTime_ = value;
        return this;
      }

      public Builder SetState(int value) {
        result.hasState = true;
        result.state_ = value;
        return this;
      }

      public Builder SetDestPhone(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasDestPhone = true;
        result.destPhone_ = value;
        return this;
      }

      public Builder SetOriginResult(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasOriginResult = true;
        result.originResult_ = value;
        return this;
      }

      public Builder SetBatchID(global::com.caldeto.msggate.common.protobuf.UUID value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasBatchID = true;
        result.batchID_ = value;
        return this;
      }

      public Builder SetCustomMsgID(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasCustomMsgID = true;
        result.customMsgID_ = value;
        return this;
      }

      public Builder SetReserve(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasReserve = true;
        result.reserve_ = value;
        return this;
      }

      /// <summary>
      /// Field 6 reaches the default branch and is skipped, like any other unknown number.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              SetMsgID(input.ReadString());
              break;
            case 2:
              SetSubmitTime(input.ReadInt64());
              break;
            case 3:
              SetDoneTime(input.ReadInt64());
              break;
            case 4:
              SetState(input.ReadInt32());
              break;
            case 5:
              SetDestPhone(input.ReadString());
              break;
            case 7:
              SetOriginResult(input.ReadString());
              break;
            case 8:
              // The embedded bytes are parsed as a UUID, reversing the way WriteTo embeds field 8.
              SetBatchID(global::com.caldeto.msggate.common.protobuf.UUID.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            case 9:
              SetCustomMsgID(input.ReadString());
              break;
            case 10:
              SetReserve(input.ReadString());
              break;
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class MOTicket : pb::GeneratedMessage<MOTicket, MOTicket.Builder> {
    /// <summary>
    /// MOTicket's type is a plain int. Numbering runs 1 and then 3 to 7, leaving 2 unused.
    /// </summary>
    private bool hasType;
    private int type_ = 0;
    public int Type {
      get { return type_; }
    }

    private bool hasSpecNumber;
    private string specNumber_ = "";
    public string SpecNumber {
      get { return specNumber_; }
    }

    private bool hasServiceType;
    private string serviceType_ = "";
    public string ServiceType {
      get { return serviceType_; }
    }

    private bool hasPhone;
    private string phone_ = "";
    public string Phone {
      get { return phone_; }
    }

    private bool hasContent;
    private string content_ = "";
    public string Content {
      get { return content_; }
    }

    private bool hasPostTime;
    private long postTime_ = 0L;
    public long PostTime {
      get { return postTime_; }
    }

    /// <summary>
    /// Every one of the six fields is required, so a ticket parsed from input that lacks any of
    /// them reports false.
    /// </summary>
    public override bool IsInitialized {
      get { return hasType && hasSpecNumber && hasServiceType && hasPhone && hasContent && hasPostTime; }
    }

    /// <summary>
    /// Writes type first, then specNumber at 3 through postTime at 7, each only when its flag is
    /// set.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasType) {
        output.WriteTag(1, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(type_);
      }
      if (hasSpecNumber) {
        output.WriteTag(3, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(specNumber_);
      }
      if (hasServiceType) {
        output.WriteTag(4, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(serviceType_);
      }
      if (hasPhone) {
        output.WriteTag(5, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(phone_);
      }
      if (hasContent) {
        output.WriteTag(6, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(content_);
      }
      // postTime is written as an int64 varint, so a negative value takes the full ten bytes.
      if (hasPostTime) {
        output.WriteTag(7, pbx::WireFormat.WireType.Varint);
        output.WriteInt64(postTime_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<MOTicket, Builder> {
      private readonly MOTicket result = new MOTicket();
      protected override MOTicket MessageBeingBuilt {
        get { return result; }
      }

      public Builder SetType(int value) {
        result.hasType = true;
        result.type_ = value;
        return this;
      }

      public Builder SetSpecNumber(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasSpecNumber = true;
        result.specNumber_ = value;
        return this;
      }

      public Builder SetServiceType(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasServiceType = true;
        result.serviceType_ = value;
        return this;
      }

      public Builder SetPhone(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasPhone = true;
        result.phone_ = value;
        return this;
      }

      public Builder SetContent(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasContent = true;
        result.content_ = value;
        return this;
      }

      public Builder SetPostTime(long value) {
        result.hasPostTime = true;
        result.postTime_ = value;
        return this;
      }

      /// <summary>
      /// A field 2 in the input reaches SkipLastField and is dropped.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              SetType(input.ReadInt32());
              break;
            case 3:
              SetSpecNumber(input.ReadString());
              break;
            case 4:
              SetServiceType(input.ReadString());
              break;
            case 5:
              SetPhone(input.ReadString());
              break;
            case 6:
              SetContent(input.ReadString());
              break;
            case 7:
              SetPostTime(input.ReadInt64());
              break;
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class RespItem : pb::GeneratedMessage<RespItem, RespItem.Builder> {
    /// <summary>
    /// RespItem carries its batch id first, as field 1, unlike StateItem where it is field 8.
    /// </summary>
    private bool hasBatchID;
    private global::com.caldeto.msggate.common.protobuf.UUID batchID_;
    public global::com.caldeto.msggate.common.protobuf.UUID BatchID {
      get { return batchID_ ?? global::com.caldeto.msggate.common.protobuf.UUID.DefaultInstance; }
    }

    private bool hasMsgID;
    private string msgID_ = "";
    public string MsgID {
      get { return msgID_; }
    }

    private bool hasCustomMsgID;
    private string customMsgID_ = "";
    public string CustomMsgID {
      get { return customMsgID_; }
    }

    private bool hasPhone;
    private string phone_ = "";
    public string Phone {
      get { return phone_; }
    }

    /// <summary>
    /// total and number are optional ints; with hasTotal false, Total reads 0.
    /// </summary>
    private bool hasTotal;
    private int total_ = 0;
    public int Total {
      get { return total_; }
    }

    private bool hasNumber;
    private int number_ = 0;
    public int Number {
      get { return number_; }
    }

    private bool hasState;
    private int state_ = 0;
    public int State {
      get { return state_; }
    }

    private bool hasSubmitRespTime;
    private long submitRespTime_ = 0L;
    public long SubmitRespTime {
      get { return submitRespTime_; }
    }

    private bool hasOriginResult;
    private string originResult_ = "";
    public string OriginResult {
      get { return originResult_; }
    }

    private bool hasReserve;
    private string reserve_ = "";
    public string Reserve {
      get { return reserve_; }
    }

    /// <summary>
    /// Requires batchID, msgID, phone, state, submitRespTime and originResult. customMsgID, total,
    /// number and reserve are optional.
    /// </summary>
    public override bool IsInitialized {
      get { return hasBatchID && hasMsgID && hasPhone && hasState && hasSubmitRespTime && hasOriginResult; }
    }

    /// <summary>
    /// Fields go out in order from 1 to 10 with none skipped. The batch id is embedded as a
    /// length-delimited UUID block, as in StateItem.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasBatchID) {
        output.WriteTag(1, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(batchID_.ToByteArray()));
      }
      if (hasMsgID) {
        output.WriteTag(2, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(msgID_);
      }
      if (hasCustomMsgID) {
        output.WriteTag(3, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(customMsgID_);
      }
      if (hasPhone) {
        output.WriteTag(4, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(phone_);
      }
      if (hasTotal) {
        output.WriteTag(5, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(total_);
      }
      if (hasNumber) {
        output.WriteTag(6, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(number_);
      }
      if (hasState) {
        output.WriteTag(7, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(state_);
      }
      // submitRespTime is written as an int64 varint under field 8.
      if (hasSubmitRespTime) {
        output.WriteTag(8, pbx::WireFormat.WireType.Varint);
        output.WriteInt64(submitRespTime_);
      }
      if (hasOriginResult) {
        output.WriteTag(9, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(originResult_);
      }
      if (hasReserve) {
        output.WriteTag(10, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(reserve_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<RespItem, Builder> {
      private readonly RespItem result = new RespItem();
      protected override RespItem MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// SetBatchID refuses null, so hasBatchID is never true with a null batchID_, and WriteTo can
      /// call ToByteArray on it.
      /// </summary>
      public Builder SetBatchID(global::com.caldeto.msggate.common.protobuf.UUID value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasBatchID = true;
        result.batchID_ = value;
        return this;
      }

      public Builder SetMsgID(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasMsgID = true;
        result.msgID_ = value;
        return this;
      }

      public Builder SetCustomMsgID(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasCustomMsgID = true;
        result.customMsgID_ = value;
        return this;
      }

      public Builder SetPhone(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasPhone = true;
        result.phone_ = value;
        return this;
      }

      public Builder SetTotal(int value) {
        result.hasTotal = true;
        result.total_ = value;
        return this;
      }

      public Builder SetNumber(int value) {
        result.hasNumber = true;
        result.number_ = value;
        return this;
      }

      public Builder SetState(int value) {
        result.hasState = true;
        result.state_ = value;
        return this;
      }

      public Builder SetSubmitRespTime(long value) {
        result.hasSubmitRespTime = true;
        result.submitRespTime_ = value;
        return this;
      }

      public Builder SetOriginResult(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasOriginResult = true;
        result.originResult_ = value;
        return this;
      }

      public Builder SetReserve(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasReserve = true;
        result.reserve_ = value;
        return this;
      }

      /// <summary>
      /// Dispatches fields 1 to 10 back to their setters; field 1 is parsed as an embedded UUID.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              SetBatchID(global::com.caldeto.msggate.common.protobuf.UUID.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            case 2:
              SetMsgID(input.ReadString());
              break;
            case 3:
              SetCustomMsgID(input.ReadString());
              break;
            case 4:
              SetPhone(input.ReadString());
              break;
            case 5:
              SetTotal(input.ReadInt32());
              break;
            case 6:
              SetNumber(input.ReadInt32());
              break;
            case 7:
              SetState(input.ReadInt32());
              break;
            case 8:
              SetSubmitRespTime(input.ReadInt64());
              break;
            case 9:
              SetOriginResult(input.ReadString());
              break;
            case 10:
              SetReserve(input.ReadString());
              break;
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class TicketPack : pb::GeneratedMessage<TicketPack, TicketPack.Builder> {
    /// <summary>
    /// TicketPack keeps no field; it serializes to nothing and ignores parsed input.
    /// </summary>
    public override bool IsInitialized {
      get { return true; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
    }

    public sealed partial class Builder : pb::GeneratedBuilder<TicketPack, Builder> {
      private readonly TicketPack result = new TicketPack();
      protected override TicketPack MessageBeingBuilt {
        get { return result; }
      }

      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class ReportPack : pb::GeneratedMessage<ReportPack, ReportPack.Builder> {
    /// <summary>
    /// Holds StateItem entries in insertion order as repeated field 1.
    /// </summary>
    private pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.StateItem> stateItem_ = new pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.StateItem>();
    public scg::IList<global::com.caldeto.msggate.common.protobuf.StateItem> StateItemList {
      get { return stateItem_; }
    }
    public int StateItemCount {
      get { return stateItem_.Count; }
    }
    public global::com.caldeto.msggate.common.protobuf.StateItem GetStateItem(int index) {
      return stateItem_[index];
    }

    public override bool IsInitialized {
      get { return true; }
    }

    /// <summary>
    /// Writes each StateItem as its own length-delimited field-1 block, so n items give n blocks
    /// and an empty pack writes nothing.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      foreach (global::com.caldeto.msggate.common.protobuf.StateItem element in stateItem_) {
        output.WriteTag(1, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(element.ToByteArray()));
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<ReportPack, Builder> {
      private readonly ReportPack result = new ReportPack();
      protected override ReportPack MessageBeingBuilt {
        get { return result; }
      }

      public Builder AddStateItem(global::com.caldeto.msggate.common.protobuf.StateItem value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.stateItem_.Add(value);
        return this;
      }

      /// <summary>
      /// Each field-1 block becomes one StateItem appended at the end, so the list keeps wire
      /// order.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              AddStateItem(global::com.caldeto.msggate.common.protobuf.StateItem.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class MOTicketPack : pb::GeneratedMessage<MOTicketPack, MOTicketPack.Builder> {
    /// <summary>
    /// Holds MOTicket entries in insertion order under repeated field 1, laid out the same way as
    /// GroupPack.
    /// </summary>
    private pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.MOTicket> items_ = new pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.MOTicket>();
    public scg::IList<global::com.caldeto.msggate.common.protobuf.MOTicket> ItemsList {
      get { return items_; }
    }
    public int ItemsCount {
      get { return items_.Count; }
    }
    public global::com.caldeto.msggate.common.protobuf.MOTicket GetItems(int index) {
      return items_[index];
    }

    public override bool IsInitialized {
      get { return true; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
      foreach (global::com.caldeto.msggate.common.protobuf.MOTicket element in items_) {
        output.WriteTag(1, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(element.ToByteArray()));
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<MOTicketPack, Builder> {
      private readonly MOTicketPack result = new MOTicketPack();
      protected override MOTicketPack MessageBeingBuilt {
        get { return result; }
      }

      public Builder AddItems(global::com.caldeto.msggate.common.protobuf.MOTicket value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.items_.Add(value);
        return this;
      }

      /// <summary>
      /// Appends one parsed MOTicket per field-1 block; other numbers are skipped.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              AddItems(global::com.caldeto.msggate.common.protobuf.MOTicket.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class RespPack : pb::GeneratedMessage<RespPack, RespPack.Builder> {
    /// <summary>
    /// Holds RespItem entries, again as repeated field 1 in insertion order.
    /// </summary>
    private pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.RespItem> items_ = new pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.RespItem>();
    public scg::IList<global::com.caldeto.msggate.common.protobuf.RespItem> ItemsList {
      get { return items_; }
    }
    public int ItemsCount {
      get { return items_.Count; }
    }
    public global::com.caldeto.msggate.common.protobuf.RespItem GetItems(int index) {
      return items_[index];
    }

    public override bool IsInitialized {
      get { return true; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
      // Writes one length-delimited block per RespItem, in list order.
      foreach (global::com.caldeto.msggate.common.protobuf.RespItem element in items_) {
        output.WriteTag(1, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(element.ToByteArray()));
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<RespPack, Builder> {
      private readonly RespPack result = new RespPack();
      protected override RespPack MessageBeingBuilt {
        get { return result; }
      }

      public Builder AddItems(global::com.caldeto.msggate.common.protobuf.RespItem value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.items_.Add(value);
        return this;
      }

      /// <summary>
      /// Rebuilds the list block by block, appending to whatever the builder already holds.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              AddItems(global::com.caldeto.msggate.common.protobuf.RespItem.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            default:
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }
}

#endregion Designer generated code
