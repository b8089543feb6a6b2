/*
 * Defines the messages of a request/response exchange and the payload messages carried inside it,
 * each pairing a read-only message class with a nested Builder that fills it. Each singular field
 * has a private has-flag. A Builder setter raises the flag and stores the value, WriteTo emits
 * only flagged fields in ascending field-number order, and MergeFrom reads tags until the input
 * ends and sends each value back through those same setters, so reading and writing share one set
 * of presence and null rules. Repeated fields are written as one record per element and appended
 * on read. Nested messages travel as length-delimited bytes: the writer serializes the child with
 * ToByteArray and the reader hands those bytes to the child's ParseFrom. The base classes come
 * from Google.ProtocolBuffers, while the streams and wire helpers come from Google.Protobuf.
 */
#pragma warning disable 1591, 0612
#region Designer generated code

// Messages of the MO/query channel (ORequest/OResponse and the payloads OResponse.Data carries zipped).
// No schema of them is in the tree: the field numbers are this project's own.
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbx = global::Google.Protobuf;
using scg = global::System.Collections.Generic;
namespace com.caldeto.msggate.common.protobuf.mo {

  public sealed partial class ORequest : pb::GeneratedMessage<ORequest, ORequest.Builder> {
    /// <summary>
    /// Only Builder.SetType sets this flag, and it is the one IsInitialized checks, so a request
    /// whose type was never set counts as incomplete even though Type still reads as LOGIN.
    /// </summary>
    private bool hasType;
    /// <summary>
    /// LOGIN is only what Type reports while hasType is false. Nothing is written for field 1
    /// unless SetType was called, even when the value passed is LOGIN itself.
    /// </summary>
    private global::com.caldeto.msggate.common.protobuf.OMsgType type_ = global::com.caldeto.msggate.common.protobuf.OMsgType.LOGIN;
    public global::com.caldeto.msggate.common.protobuf.OMsgType Type {
      get { return type_; }
    }

    private bool hasAccount;
    /// <summary>
    /// Stays null until SetAccount runs; the getter below covers that case.
    /// </summary>
    private global::com.caldeto.msggate.common.protobuf.Account account_;
    public global::com.caldeto.msggate.common.protobuf.Account Account {
      // Falls back to Account.DefaultInstance so callers never see null. An unset Account and an
      // empty one therefore read the same, and only the private hasAccount flag tells them apart.
      get { return account_ ?? global::com.caldeto.msggate.common.protobuf.Account.DefaultInstance; }
    }

    private bool hasPageSize;
    /// <summary>
    /// PageSize and PageIndex read as 0 when unset. They are written as int32 varints, so a
    /// negative value such as -1 is sign-extended to ten bytes instead of one.
    /// </summary>
    private int pageSize_ = 0;
    public int PageSize {
      get { return pageSize_; }
    }

    private bool hasNewPassword;
    /// <summary>
    /// An empty string is the unset default, yet an explicitly set empty string is still written,
    /// as tag byte 34 (4 &lt;&lt; 3 | 2) followed by length 0.
    /// </summary>
    private string newPassword_ = "";
    public string NewPassword {
      get { return newPassword_; }
    }

    private bool hasBatchId;
    private string batchId_ = "";
    public string BatchId {
      get { return batchId_; }
    }

    private bool hasMobile;
    private string mobile_ = "";
    public string Mobile {
      get { return mobile_; }
    }

    private bool hasPageIndex;
    private int pageIndex_ = 0;
    public int PageIndex {
      get { return pageIndex_; }
    }

    private bool hasFlag;
    /// <summary>
    /// Presence is tracked apart from the value, so an explicit false is sent while an unset flag
    /// sends nothing, though both read as false.
    /// </summary>
    private bool flag_ = false;
    public bool Flag {
      get { return flag_; }
    }

    private bool hasDays;
    /// <summary>
    /// Days is carried as text, not a number, and nothing here parses it or checks its format.
    /// </summary>
    private string days_ = "";
    public string Days {
      get { return days_; }
    }

    /// <summary>
    /// Only Type is required; every other field may be absent and the request still passes.
    /// </summary>
    public override bool IsInitialized {
      get { return hasType; }
    }

    /// <summary>
    /// Each present field becomes a tag, built as field number &lt;&lt; 3 | wire type, followed by
    /// its value. Type gives tag byte 8 (1 &lt;&lt; 3 | 0) and Account gives 18 (2 &lt;&lt; 3 | 2).
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasType) {
        output.WriteTag(1, pbx::WireFormat.WireType.Varint);
        output.WriteEnum((int) type_);
      }
      if (hasAccount) {
        output.WriteTag(2, pbx::WireFormat.WireType.LengthDelimited);
        // The Account is serialized to its own byte array and written with a length prefix, so a
        // reader must parse that block separately as an Account, as MergeFrom does.
        output.WriteBytes(pbx::ByteString.CopyFrom(account_.ToByteArray()));
      }
      if (hasPageSize) {
        output.WriteTag(3, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(pageSize_);
      }
      if (hasNewPassword) {
        output.WriteTag(4, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(newPassword_);
      }
      if (hasBatchId) {
        output.WriteTag(5, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(batchId_);
      }
      if (hasMobile) {
        output.WriteTag(6, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(mobile_);
      }
      if (hasPageIndex) {
        output.WriteTag(7, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(pageIndex_);
      }
      if (hasFlag) {
        output.WriteTag(8, pbx::WireFormat.WireType.Varint);
        // WriteBool writes true as varint 1 and false as 0.
        output.WriteBool(flag_);
      }
      if (hasDays) {
        output.WriteTag(9, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(days_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<ORequest, Builder> {
      /// <summary>
      /// The builder owns one message instance and changes it in place; MessageBeingBuilt hands
      /// that same instance to the base builder.
      /// </summary>
      private readonly ORequest result = new ORequest();
      protected override ORequest MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// Accepts any OMsgType value, including numbers with no named member, because a C# enum cast
      /// is not range-checked.
      /// </summary>
      public Builder SetType(global::com.caldeto.msggate.common.protobuf.OMsgType value) {
        result.hasType = true;
        result.type_ = value;
        return this;
      }

      /// <summary>
      /// Reference and string setters reject null before touching the message, so a failed call
      /// leaves the flag and the earlier value as they were.
      /// </summary>
      public Builder SetAccount(global::com.caldeto.msggate.common.protobuf.Account value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasAccount = true;
        result.account_ = value;
        return this;
      }

      public Builder SetPageSize(int value) {
        result.hasPageSize = true;
        result.pageSize_ = value;
        return this;
      }

      public Builder SetNewPassword(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasNewPassword = true;
        result.newPassword_ = value;
        return this;
      }

      public Builder SetBatchId(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasBatchId = true;
        result.batchId_ = value;
        return this;
      }

      public Builder SetMobile(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasMobile = true;
        result.mobile_ = value;
        return this;
      }

      public Builder SetPageIndex(int value) {
        result.hasPageIndex = true;
        result.pageIndex_ = value;
        return this;
      }

      public Builder SetFlag(bool value) {
        result.hasFlag = true;
        result.flag_ = value;
        return this;
      }

      public Builder SetDays(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasDays = true;
        result.days_ = value;
        return this;
      }

      /// <summary>
      /// Reads tags until ReadTag returns 0 at the end of input and dispatches on field number
      /// alone. Because each known field goes through its public setter, a repeated singular field
      /// overwrites the earlier one (last wins). Field numbers outside 1 to 9 are skipped, not
      /// kept, so they are gone if the message is written again.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              // ReadEnum yields a raw int, and the cast keeps an unknown number as it is instead
              // of rejecting it.
              SetType((global::com.caldeto.msggate.common.protobuf.OMsgType) input.ReadEnum());
              break;
            case 2:
              // A second Account record replaces the first one entirely rather than being merged
              // into it, since SetAccount simply stores the newly parsed object.
              SetAccount(global::com.caldeto.msggate.common.protobuf.Account.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            case 3:
              SetPageSize(input.ReadInt32());
              break;
            case 4:
              SetNewPassword(input.ReadString());
              break;
            case 5:
              SetBatchId(input.ReadString());
              break;
            case 6:
              SetMobile(input.ReadString());
              break;
            case 7:
              SetPageIndex(input.ReadInt32());
              break;
            case 8:
              SetFlag(input.ReadBool());
              break;
            case 9:
              SetDays(input.ReadString());
              break;
            default:
              // SkipLastField steps over the payload of the last tag read, using that tag's wire
              // type, so fields this class does not know do not stop parsing.
              input.SkipLastField();
              break;
          }
        }
        return this;
      }
    }
  }

  public sealed partial class OResponse : pb::GeneratedMessage<OResponse, OResponse.Builder> {
    /// <summary>
    /// Result is the response's only required field, and IsInitialized checks this flag.
    /// </summary>
    private bool hasResult;
    /// <summary>
    /// SUCCESS is only the value reported while no result was set. A response parsed from bytes
    /// without field 1 reads as SUCCESS but fails IsInitialized.
    /// </summary>
    private global::com.caldeto.msggate.common.protobuf.Result result_ = global::com.caldeto.msggate.common.protobuf.Result.SUCCESS;
    public global::com.caldeto.msggate.common.protobuf.Result Result {
      get { return result_; }
    }

    private bool hasMessage;
    private string message_ = "";
    public string Message {
      get { return message_; }
    }

    private bool hasType;
    private global::com.caldeto.msggate.common.protobuf.OMsgType type_ = global::com.caldeto.msggate.common.protobuf.OMsgType.LOGIN;
    public global::com.caldeto.msggate.common.protobuf.OMsgType Type {
      get { return type_; }
    }

    private bool hasData;
    /// <summary>
    /// Empty until SetData runs. The getter returns the stored ByteString itself, and nothing in
    /// this class decodes or checks its contents.
    /// </summary>
    private pb::ByteString data_ = pb::ByteString.Empty;
    public pb::ByteString Data {
      get { return data_; }
    }

    public override bool IsInitialized {
      get { return hasResult; }
    }

    /// <summary>
    /// Follows the same layout rule as the request: flagged fields only, in ascending field-number
    /// order.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasResult) {
        output.WriteTag(1, pbx::WireFormat.WireType.Varint);
        output.WriteEnum((int) result_);
      }
      if (hasMessage) {
        output.WriteTag(2, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(message_);
      }
      if (hasType) {
        output.WriteTag(3, pbx::WireFormat.WireType.Varint);
        output.WriteEnum((int) type_);
      }
      if (hasData) {
        output.WriteTag(4, pbx::WireFormat.WireType.LengthDelimited);
        // Data is stored as a Google.ProtocolBuffers ByteString but written to a Google.Protobuf
        // stream, so its bytes are copied into the other library's ByteString type first.
        output.WriteBytes(pbx::ByteString.CopyFrom(data_.ToByteArray()));
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<OResponse, Builder> {
      private readonly OResponse result = new OResponse();
      protected override OResponse MessageBeingBuilt {
        get { return result; }
      }

      public Builder SetResult(global::com.caldeto.msggate.common.protobuf.Result value) {
        result.hasResult = true;
        result.result_ = value;
        return this;
      }

      public Builder SetMessage(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasMessage = true;
        result.message_ = value;
        return this;
      }

      public Builder SetType(global::com.caldeto.msggate.common.protobuf.OMsgType value) {
        result.hasType = true;
        result.type_ = value;
        return this;
      }

      /// <summary>
      /// Null is rejected, but ByteString.Empty is accepted and still marks Data present, so an
      /// empty record (tag 34, length 0) is written.
      /// </summary>
      public Builder SetData(pb::ByteString value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasData = true;
        result.data_ = value;
        return this;
      }

      /// <summary>
      /// Uses the same loop as the request parser, recognising field numbers 1 to 4 and skipping
      /// all others.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              SetResult((global::com.caldeto.msggate.common.protobuf.Result) input.ReadEnum());
              break;
            case 2:
              SetMessage(input.ReadString());
              break;
            case 3:
              SetType((global::com.caldeto.msggate.common.protobuf.OMsgType) input.ReadEnum());
              break;
            case 4:
              // Bytes read from the Google.Protobuf stream are copied into a
              // Google.ProtocolBuffers ByteString to match the field's stored type.
              SetData(pb::ByteString.CopyFrom(input.ReadBytes().ToByteArray()));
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

  public sealed partial class BizTypePack : pb::GeneratedMessage<BizTypePack, BizTypePack.Builder> {
    /// <summary>
    /// Items keep their order of addition. There is no has-flag, since an empty list simply writes
    /// nothing.
    /// </summary>
    private pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.mo.BizType> items_ = new pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.mo.BizType>();
    /// <summary>
    /// Returns the internal list itself, not a copy.
    /// </summary>
    public scg::IList<global::com.caldeto.msggate.common.protobuf.mo.BizType> ItemsList {
      get { return items_; }
    }
    public int ItemsCount {
      get { return items_.Count; }
    }
    /// <summary>
    /// Does no bounds check of its own, so index must lie between 0 and ItemsCount - 1.
    /// </summary>
    public global::com.caldeto.msggate.common.protobuf.mo.BizType GetItems(int index) {
      return items_[index];
    }

    /// <summary>
    /// Always true, and it does not look at whether each BizType has its Id set.
    /// </summary>
    public override bool IsInitialized {
      get { return true; }
    }

    /// <summary>
    /// Writes one field-1 record per item, each holding that item's own length-prefixed bytes, so
    /// an empty pack serializes to zero bytes.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      foreach (global::com.caldeto.msggate.common.protobuf.mo.BizType element in items_) {
        output.WriteTag(1, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(element.ToByteArray()));
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<BizTypePack, Builder> {
      private readonly BizTypePack result = new BizTypePack();
      protected override BizTypePack MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// Appends, keeping duplicates in order; only null is refused.
      /// </summary>
      public Builder AddItems(global::com.caldeto.msggate.common.protobuf.mo.BizType value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.items_.Add(value);
        return this;
      }

      /// <summary>
      /// Each field-1 record adds one item, so merging the same input twice doubles the list.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              AddItems(global::com.caldeto.msggate.common.protobuf.mo.BizType.ParseFrom(input.ReadBytes().ToByteArray()));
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

  public sealed partial class BizType : pb::GeneratedMessage<BizType, BizType.Builder> {
    /// <summary>
    /// Id is the one field IsInitialized requires of a BizType.
    /// </summary>
    private bool hasId;
    private int id_ = 0;
    public int Id {
      get { return id_; }
    }

    private bool hasName;
    private string name_ = "";
    public string Name {
      get { return name_; }
    }

    private bool hasPriority;
    /// <summary>
    /// Priority is stored as a plain int32, and nothing in this class sorts or validates by it.
    /// </summary>
    private int priority_ = 0;
    public int Priority {
      get { return priority_; }
    }

    private bool hasStartTime;
    /// <summary>
    /// StartTime and EndTime are free text, with no format or ordering between them enforced.
    /// </summary>
    private string startTime_ = "";
    public string StartTime {
      get { return startTime_; }
    }

    private bool hasEndTime;
    private string endTime_ = "";
    public string EndTime {
      get { return endTime_; }
    }

    private bool hasExtendFlag;
    private string extendFlag_ = "";
    public string ExtendFlag {
      get { return extendFlag_; }
    }

    private bool hasState;
    private string state_ = "";
    public string State {
      get { return state_; }
    }

    /// <summary>
    /// The channel bindings belong to this BizType and are written after all scalar fields as field
    /// 8, one record per entry.
    /// </summary>
    private pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.mo.BindCh> bindChs_ = new pbc::PopsicleList<global::com.caldeto.msggate.common.protobuf.mo.BindCh>();
    public scg::IList<global::com.caldeto.msggate.common.protobuf.mo.BindCh> BindChsList {
      get { return bindChs_; }
    }
    public int BindChsCount {
      get { return bindChs_.Count; }
    }
    public global::com.caldeto.msggate.common.protobuf.mo.BindCh GetBindChs(int index) {
      return bindChs_[index];
    }

    /// <summary>
    /// A BizType built or parsed without Id fails this check even when every other field is
    /// present.
    /// </summary>
    public override bool IsInitialized {
      get { return hasId; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasId) {
        output.WriteTag(1, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(id_);
      }
      if (hasName) {
        output.WriteTag(2, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(name_);
      }
      if (hasPriority) {
        output.WriteTag(3, pbx::WireFormat.WireType.Varint);
        output.WriteInt32(priority_);
      }
      if (hasStartTime) {
        output.WriteTag(4, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(startTime_);
      }
      if (hasEndTime) {
        output.WriteTag(5, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(endTime_);
      }
      if (hasExtendFlag) {
        output.WriteTag(6, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(extendFlag_);
      }
      if (hasState) {
        output.WriteTag(7, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(state_);
      }
      // With two bindings this loop writes tag 66 (8 << 3 | 2) twice, each followed by that
      // binding's length-prefixed bytes.
      foreach (global::com.caldeto.msggate.common.protobuf.mo.BindCh element in bindChs_) {
        output.WriteTag(8, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(element.ToByteArray()));
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<BizType, Builder> {
      private readonly BizType result = new BizType();
      protected override BizType MessageBeingBuilt {
        get { return result; }
      }

      public Builder SetId(int value) {
        result.hasId = true;
        result.id_ = value;
        return this;
      }

      public Builder SetName(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasName = true;
        result.name_ = value;
        return this;
      }

      public Builder SetPriority(int value) {
        result.hasPriority = true;
        result.priority_ = value;
        return this;
      }

      public Builder SetStartTime(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasStartTime = true;
        result.startTime_ = value;
        return this;
      }

      public Builder SetEndTime(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasEndTime = true;
        result.endTime_ = value;
        return this;
      }

      public Builder SetExtendFlag(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasExtendFlag = true;
        result.extendFlag_ = value;
        return this;
      }

      public Builder SetState(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasState = true;
        result.state_ = value;
        return this;
      }

      /// <summary>
      /// Appends a binding; the same BindCh may be added more than once.
      /// </summary>
      public Builder AddBindChs(global::com.caldeto.msggate.common.protobuf.mo.BindCh value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.bindChs_.Add(value);
        return this;
      }

      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              SetId(input.ReadInt32());
              break;
            case 2:
              SetName(input.ReadString());
              break;
            case 3:
              SetPriority(input.ReadInt32());
              break;
            case 4:
              SetStartTime(input.ReadString());
              break;
            case 5:
              SetEndTime(input.ReadString());
              break;
            case 6:
              SetExtendFlag(input.ReadString());
              break;
            case 7:
              SetState(input.ReadString());
              break;
            case 8:
              // Each field-8 record is parsed as a separate BindCh and appended, so bindings
              // accumulate across merges while scalar fields are overwritten.
              AddBindChs(global::com.caldeto.msggate.common.protobuf.mo.BindCh.ParseFrom(input.ReadBytes().ToByteArray()));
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

  public sealed partial class BindCh : pb::GeneratedMessage<BindCh, BindCh.Builder> {
    private bool hasCarrier;
    private string carrier_ = "";
    public string Carrier {
      get { return carrier_; }
    }

    private bool hasSpecNumber;
    private string specNumber_ = "";
    public string SpecNumber {
      get { return specNumber_; }
    }

    private bool hasSendType;
    private string sendType_ = "";
    public string SendType {
      get { return sendType_; }
    }

    /// <summary>
    /// No field is required, so an empty BindCh counts as initialized and serializes to zero bytes.
    /// </summary>
    public override bool IsInitialized {
      get { return true; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasCarrier) {
        output.WriteTag(1, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(carrier_);
      }
      if (hasSpecNumber) {
        output.WriteTag(2, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(specNumber_);
      }
      if (hasSendType) {
        output.WriteTag(3, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(sendType_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<BindCh, Builder> {
      private readonly BindCh result = new BindCh();
      protected override BindCh MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// Like the other string setters, these store the value as given, so an empty string is
      /// accepted and later written as a zero-length record.
      /// </summary>
      public Builder SetCarrier(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasCarrier = true;
        result.carrier_ = value;
        return this;
      }

      public Builder SetSpecNumber(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasSpecNumber = true;
        result.specNumber_ = value;
        return this;
      }

      public Builder SetSendType(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasSendType = true;
        result.sendType_ = value;
        return this;
      }

      /// <summary>
      /// Recognises field numbers 1 to 3 and skips any other field.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              SetCarrier(input.ReadString());
              break;
            case 2:
              SetSpecNumber(input.ReadString());
              break;
            case 3:
              SetSendType(input.ReadString());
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

  public sealed partial class AccountInfo : pb::GeneratedMessage<AccountInfo, AccountInfo.Builder> {
    private bool hasName;
    private string name_ = "";
    public string Name {
      get { return name_; }
    }

    private bool hasAccount;
    private string account_ = "";
    public string Account {
      get { return account_; }
    }

    private bool hasIdentify;
    private string identify_ = "";
    public string Identify {
      get { return identify_; }
    }

    private bool hasState;
    private string state_ = "";
    public string State {
      get { return state_; }
    }

    private bool hasReserve;
    private string reserve_ = "";
    public string Reserve {
      get { return reserve_; }
    }

    private bool hasSignature;
    private string signature_ = "";
    public string Signature {
      get { return signature_; }
    }

    /// <summary>
    /// Biz names are plain strings kept in insertion order, and the same name may appear more than
    /// once.
    /// </summary>
    private pbc::PopsicleList<string> bizNames_ = new pbc::PopsicleList<string>();
    public scg::IList<string> BizNamesList {
      get { return bizNames_; }
    }
    public int BizNamesCount {
      get { return bizNames_.Count; }
    }
    public string GetBizNames(int index) {
      return bizNames_[index];
    }

    /// <summary>
    /// Always true, since no AccountInfo field is required.
    /// </summary>
    public override bool IsInitialized {
      get { return true; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasName) {
        output.WriteTag(1, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(name_);
      }
      if (hasAccount) {
        output.WriteTag(2, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(account_);
      }
      if (hasIdentify) {
        output.WriteTag(3, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(identify_);
      }
      if (hasState) {
        output.WriteTag(4, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(state_);
      }
      if (hasReserve) {
        output.WriteTag(5, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(reserve_);
      }
      if (hasSignature) {
        output.WriteTag(6, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(signature_);
      }
      // Each name becomes its own record with tag 58 (7 << 3 | 2), so an empty list adds nothing
      // to the output.
      foreach (string element in bizNames_) {
        output.WriteTag(7, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(element);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<AccountInfo, Builder> {
      private readonly AccountInfo result = new AccountInfo();
      protected override AccountInfo MessageBeingBuilt {
        get { return result; }
      }

      public Builder SetName(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasName = true;
        result.name_ = value;
        return this;
      }

      public Builder SetAccount(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasAccount = true;
        result.account_ = value;
        return this;
      }

      public Builder SetIdentify(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasIdentify = true;
        result.identify_ = value;
        return this;
      }

      public Builder SetState(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasState = true;
        result.state_ = value;
        return this;
      }

      public Builder SetReserve(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasReserve = true;
        result.reserve_ = value;
        return this;
      }

      public Builder SetSignature(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasSignature = true;
        result.signature_ = value;
        return this;
      }

      /// <summary>
      /// Null names are rejected, while an empty string is accepted and written as a zero-length
      /// record.
      /// </summary>
      public Builder AddBizNames(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.bizNames_.Add(value);
        return this;
      }

      /// <summary>
      /// Field-7 records accumulate in BizNamesList, and a repeated singular field overwrites its
      /// earlier value, the same split as in the other parsers.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              SetName(input.ReadString());
              break;
            case 2:
              SetAccount(input.ReadString());
              break;
            case 3:
              SetIdentify(input.ReadString());
              break;
            case 4:
              SetState(input.ReadString());
              break;
            case 5:
              SetReserve(input.ReadString());
              break;
            case 6:
              SetSignature(input.ReadString());
              break;
            case 7:
              AddBizNames(input.ReadString());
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
