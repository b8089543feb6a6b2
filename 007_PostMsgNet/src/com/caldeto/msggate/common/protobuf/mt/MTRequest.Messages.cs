/*
 * Defines the TRequest message, which pairs every field with a presence flag, and its Builder,
 * which fills a single TRequest instance through chained setters that set both the value and the
 * flag. MergeFrom reads tagged fields from a CodedInputStream and routes each one through those
 * same setters. WriteTo emits only the flagged fields, in ascending field-number order. Getters of
 * message fields fall back to DefaultInstance when unset, while string and byte fields start out
 * empty. IsInitialized needs only the request type to have been set.
 */
#pragma warning disable 1591, 0612
#region Designer generated code

// Message classes of MTRequest.proto (schema held by MTRequest.Descriptor); only the fields the code uses.
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbx = global::Google.Protobuf;
using scg = global::System.Collections.Generic;
namespace com.caldeto.msggate.common.protobuf.mt {

  /// <summary>
  /// Enum values are the numbers sent on the wire, so changing one breaks compatibility with
  /// encoded data; LOGIN, being 0, is also what an unset type reads as.
  /// </summary>
  public enum TRequestType {
    LOGIN = 0,
    MESSAGE_SENT = 3,
  }

  public sealed partial class TRequest : pb::GeneratedMessage<TRequest, TRequest.Builder> {
    private bool hasType;
    /// <summary>
    /// Default LOGIN is returned by Type until SetType runs, so a reader cannot tell an explicit
    /// LOGIN from an absent field without hasType.
    /// </summary>
    private global::com.caldeto.msggate.common.protobuf.mt.TRequestType type_ = global::com.caldeto.msggate.common.protobuf.mt.TRequestType.LOGIN;
    public global::com.caldeto.msggate.common.protobuf.mt.TRequestType Type {
      get { return type_; }
    }

    private bool hasUuid;
    private global::com.caldeto.msggate.common.protobuf.UUID uuid_;
    public global::com.caldeto.msggate.common.protobuf.UUID Uuid {
      // uuid_ stays null until SetUuid, so the getter substitutes DefaultInstance rather than
      // exposing null to callers.
      get { return uuid_ ?? global::com.caldeto.msggate.common.protobuf.UUID.DefaultInstance; }
    }

    private bool hasBatchName;
    private string batchName_ = "";
    public string BatchName {
      get { return batchName_; }
    }

    private bool hasDistinctFlag;
    /// <summary>
    /// The flag is tracked separately from its value, so SetDistinctFlag(false) still marks the
    /// field present and WriteTo still emits it.
    /// </summary>
    private bool distinctFlag_ = false;
    public bool DistinctFlag {
      get { return distinctFlag_; }
    }

    private bool hasUser;
    private global::com.caldeto.msggate.common.protobuf.Account user_;
    public global::com.caldeto.msggate.common.protobuf.Account User {
      get { return user_ ?? global::com.caldeto.msggate.common.protobuf.Account.DefaultInstance; }
    }

    private bool hasSpecNum;
    private string specNum_ = "";
    public string SpecNum {
      get { return specNum_; }
    }

    private bool hasCustomNum;
    private string customNum_ = "";
    public string CustomNum {
      get { return customNum_; }
    }

    private bool hasGroupMsg;
    /// <summary>
    /// Starts as the empty ByteString so GroupMsg never returns null even when the field was never
    /// read or set.
    /// </summary>
    private pb::ByteString groupMsg_ = pb::ByteString.Empty;
    public pb::ByteString GroupMsg {
      get { return groupMsg_; }
    }

    private bool hasMassMsg;
    private pb::ByteString massMsg_ = pb::ByteString.Empty;
    public pb::ByteString MassMsg {
      get { return massMsg_; }
    }

    private bool hasInfo;
    private global::com.caldeto.msggate.common.protobuf.BizMeta info_;
    public global::com.caldeto.msggate.common.protobuf.BizMeta Info {
      get { return info_ ?? global::com.caldeto.msggate.common.protobuf.BizMeta.DefaultInstance; }
    }

    private bool hasFrom;
    private string from_ = "";
    public string From {
      get { return from_; }
    }

    public override bool IsInitialized {
      // Only the type presence flag counts; a request with every other field unset still reports
      // itself initialized.
      get { return hasType; }
    }

    /// <summary>
    /// Each field is written as a tag (field number shifted left three bits, ORed with the wire
    /// type) followed by its value, in the fixed order 1 to 9, 11 and 14. For example, type
    /// MESSAGE_SENT becomes the bytes 0x08 0x03.
    /// </summary>
    public override void WriteTo(pbx::CodedOutputStream output) {
      if (hasType) {
        output.WriteTag(1, pbx::WireFormat.WireType.Varint);
        output.WriteEnum((int) type_);
      }
      if (hasUuid) {
        output.WriteTag(2, pbx::WireFormat.WireType.LengthDelimited);
        // SetUuid sets the flag only after rejecting null, so uuid_ is non-null here; the nested
        // message is serialized to bytes and written length-prefixed.
        output.WriteBytes(pbx::ByteString.CopyFrom(uuid_.ToByteArray()));
      }
      if (hasBatchName) {
        output.WriteTag(3, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(batchName_);
      }
      if (hasDistinctFlag) {
        // Worked example: DistinctFlag true, when flagged, encodes as tag byte 0x20 ((4 << 3) | 0)
        // followed by 0x01.
        output.WriteTag(4, pbx::WireFormat.WireType.Varint);
        output.WriteBool(distinctFlag_);
      }
      if (hasUser) {
        output.WriteTag(5, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(user_.ToByteArray()));
      }
      if (hasSpecNum) {
        output.WriteTag(6, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(specNum_);
      }
      if (hasCustomNum) {
        output.WriteTag(7, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(customNum_);
      }
      if (hasGroupMsg) {
        output.WriteTag(8, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(groupMsg_.ToByteArray()));
      }
      if (hasMassMsg) {
        output.WriteTag(9, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(massMsg_.ToByteArray()));
      }
      if (hasInfo) {
        // Field 11 uses tag byte 0x5A ((11 << 3) | 2), then the length and the BizMeta bytes.
        output.WriteTag(11, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(info_.ToByteArray()));
      }
      if (hasFrom) {
        output.WriteTag(14, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(from_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<TRequest, Builder> {
      /// <summary>
      /// The Builder owns one readonly TRequest and mutates it in place, so every setter call
      /// affects the same object that MessageBeingBuilt hands to the base class.
      /// </summary>
      private readonly TRequest result = new TRequest();
      protected override TRequest MessageBeingBuilt {
        get { return result; }
      }

      public Builder SetType(global::com.caldeto.msggate.common.protobuf.mt.TRequestType value) {
        result.hasType = true;
        result.type_ = value;
        return this;
      }

      public Builder SetUuid(global::com.caldeto.msggate.common.protobuf.UUID value) {
        // Reference-typed setters throw on null, which keeps the has-flag from ever being true
        // with a null value behind it.
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasUuid = true;
        result.uuid_ = value;
        return this;
      }

      public Builder SetBatchName(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasBatchName = true;
        result.batchName_ = value;
        return this;
      }

      public Builder SetDistinctFlag(bool value) {
        result.hasDistinctFlag = true;
        result.distinctFlag_ = value;
        return this;
      }

      public Builder SetUser(global::com.caldeto.msggate.common.protobuf.Account value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasUser = true;
        result.user_ = value;
        return this;
      }

      public Builder SetSpecNum(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasSpecNum = true;
        result.specNum_ = value;
        return this;
      }

      public Builder SetCustomNum(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasCustomNum = true;
        result.customNum_ = value;
        return this;
      }

      public Builder SetGroupMsg(pb::ByteString value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasGroupMsg = true;
        result.groupMsg_ = value;
        return this;
      }

      public Builder SetMassMsg(pb::ByteString value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasMassMsg = true;
        result.massMsg_ = value;
        return this;
      }

      public Builder SetInfo(global::com.caldeto.msggate.common.protobuf.BizMeta value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasInfo = true;
        result.info_ = value;
        return this;
      }

      public Builder SetFrom(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasFrom = true;
        result.from_ = value;
        return this;
      }

      /// <summary>
      /// Reads until ReadTag returns 0 (end of input) and dispatches only on the field number,
      /// ignoring the tag's wire type. A field that appears twice is replaced by its later
      /// occurrence, because each setter overwrites rather than merges.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              // The raw integer is cast without checking, so a value such as 5 is kept as an
              // unnamed TRequestType value instead of being rejected.
              SetType((global::com.caldeto.msggate.common.protobuf.mt.TRequestType) input.ReadEnum());
              break;
            case 2:
              // The nested UUID arrives as length-delimited bytes and is parsed from a byte-array
              // copy before being stored.
              SetUuid(global::com.caldeto.msggate.common.protobuf.UUID.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            case 3:
              SetBatchName(input.ReadString());
              break;
            case 4:
              SetDistinctFlag(input.ReadBool());
              break;
            case 5:
              SetUser(global::com.caldeto.msggate.common.protobuf.Account.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            case 6:
              SetSpecNum(input.ReadString());
              break;
            case 7:
              SetCustomNum(input.ReadString());
              break;
            case 8:
              // Bytes read as one ByteString type are copied into the other ByteString type that
              // the field holds.
              SetGroupMsg(pb::ByteString.CopyFrom(input.ReadBytes().ToByteArray()));
              break;
            case 9:
              SetMassMsg(pb::ByteString.CopyFrom(input.ReadBytes().ToByteArray()));
              break;
            case 11:
              SetInfo(global::com.caldeto.msggate.common.protobuf.BizMeta.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            case 14:
              SetFrom(input.ReadString());
              break;
            default:
              // Unrecognised field numbers are skipped, so their data is dropped and is not
              // written again by WriteTo.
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
