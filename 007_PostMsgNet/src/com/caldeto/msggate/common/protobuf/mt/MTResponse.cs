/*
 * Defines TResponse, which carries a result code, a text message, a UUID and an attributes string,
 * each tracked by a presence flag. Its Builder fills one TResponse in place through chained
 * setters. MergeFrom decodes tagged input through those setters, and WriteTo emits only the
 * flagged fields in order 1 to 4.
 */
#pragma warning disable 1591, 0612
#region Designer generated code

// Reply to a TRequest. No schema of it is in the tree: the field numbers are this project's own.
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbx = global::Google.Protobuf;
using scg = global::System.Collections.Generic;
namespace com.caldeto.msggate.common.protobuf.mt {

  public sealed partial class TResponse : pb::GeneratedMessage<TResponse, TResponse.Builder> {
    private bool hasResult;
    /// <summary>
    /// Result reads SUCCESS until SetResult runs, so an absent field looks like success unless
    /// hasResult is checked.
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

    private bool hasUuid;
    private global::com.caldeto.msggate.common.protobuf.UUID uuid_;
    public global::com.caldeto.msggate.common.protobuf.UUID Uuid {
      // uuid_ is null until set, so the getter returns DefaultInstance instead.
      get { return uuid_ ?? global::com.caldeto.msggate.common.protobuf.UUID.DefaultInstance; }
    }

    private bool hasAttributes;
    private string attributes_ = "";
    public string Attributes {
      get { return attributes_; }
    }

    /// <summary>
    /// A response counts as initialized once the result code is set, whatever the other three
    /// fields hold.
    /// </summary>
    public override bool IsInitialized {
      get { return hasResult; }
    }

    /// <summary>
    /// Field 1 uses tag byte 0x08 ((1 &lt;&lt; 3) | 0), so a result value of 2 would encode as 0x08
    /// 0x02; the other fields are length-delimited.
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
      if (hasUuid) {
        output.WriteTag(3, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteBytes(pbx::ByteString.CopyFrom(uuid_.ToByteArray()));
      }
      if (hasAttributes) {
        output.WriteTag(4, pbx::WireFormat.WireType.LengthDelimited);
        output.WriteString(attributes_);
      }
    }

    public sealed partial class Builder : pb::GeneratedBuilder<TResponse, Builder> {
      /// <summary>
      /// All setters write into this single instance, so the builder and the message it exposes
      /// share the same state.
      /// </summary>
      private readonly TResponse result = new TResponse();
      protected override TResponse MessageBeingBuilt {
        get { return result; }
      }

      public Builder SetResult(global::com.caldeto.msggate.common.protobuf.Result value) {
        result.hasResult = true;
        result.result_ = value;
        return this;
      }

      public Builder SetMessage(string value) {
        // Rejecting null here lets WriteTo write message_ without checking it whenever hasMessage
        // is true.
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasMessage = true;
        result.message_ = value;
        return this;
      }

      public Builder SetUuid(global::com.caldeto.msggate.common.protobuf.UUID value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasUuid = true;
        result.uuid_ = value;
        return this;
      }

      public Builder SetAttributes(string value) {
        if (value == null) throw new global::System.ArgumentNullException("value");
        result.hasAttributes = true;
        result.attributes_ = value;
        return this;
      }

      /// <summary>
      /// Loops until ReadTag yields 0, matching on field number alone. Repeated fields overwrite
      /// earlier values, and unknown numbers are skipped.
      /// </summary>
      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (pbx::WireFormat.GetTagFieldNumber(tag)) {
            case 1:
              // The integer is cast straight to Result, so numbers with no named value are kept as
              // they are.
              SetResult((global::com.caldeto.msggate.common.protobuf.Result) input.ReadEnum());
              break;
            case 2:
              SetMessage(input.ReadString());
              break;
            case 3:
              SetUuid(global::com.caldeto.msggate.common.protobuf.UUID.ParseFrom(input.ReadBytes().ToByteArray()));
              break;
            case 4:
              SetAttributes(input.ReadString());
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
