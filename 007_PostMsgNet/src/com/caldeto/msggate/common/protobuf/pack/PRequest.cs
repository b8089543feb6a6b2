/*
 * Defines a protocol buffer message with no fields of its own. Serializing it writes nothing, it
 * always counts as initialized, and its builder reads the input until the end and skips every
 * field it meets.
 */
#pragma warning disable 1591, 0612
#region Designer generated code

// Message class of PackRequest.proto (schema held by PackRequest.Descriptor); nothing in the code reads its fields.
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbx = global::Google.Protobuf;
using scg = global::System.Collections.Generic;
namespace com.caldeto.msggate.common.protobuf.pack {

  public sealed partial class PRequest : pb::GeneratedMessage<PRequest, PRequest.Builder> {
    public override bool IsInitialized {
      get { return true; }
    }

    public override void WriteTo(pbx::CodedOutputStream output) {
    }

    public sealed partial class Builder : pb::GeneratedBuilder<PRequest, Builder> {
      private readonly PRequest result = new PRequest();
      protected override PRequest MessageBeingBuilt {
        get { return result; }
      }

      public override Builder MergeFrom(pbx::CodedInputStream input) {
        uint tag;
        // ReadTag returns 0 at the end of the input, which ends the loop. Every field number falls
        // through to default, so any incoming field is skipped and nothing is stored in result.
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
}

#endregion Designer generated code
