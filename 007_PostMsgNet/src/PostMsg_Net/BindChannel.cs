/*
 * Holds three plain strings (carrier, specNumber, sendType), and builds the protobuf descriptor
 * for the TRequest message when MTRequest is first used. The MTRequest static constructor decodes
 * the embedded descriptor bytes and has the protobuf runtime link them against CommonItem's
 * descriptor. Through a callback it then stores the file descriptor, TRequest's message descriptor
 * and its field accessor table. The first access to any static member of MTRequest triggers this
 * setup, and it runs once.
 */
using System;
using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;

namespace PostMsg_Net
{
    /// <summary>
    /// The setters store any value as given, including null, and nothing here validates it.
    /// </summary>
    public class BindChannel
    {
        private string _carrier;
        /// <summary>
        /// 运营商
        /// </summary>
        public string carrier
        {
            get { return _carrier; }
            set { _carrier = value; }
        }

        private string _specNumber;
        /// <summary>
        /// 特服号
        /// </summary>
        public string specNumber { get { return _specNumber; } set { _specNumber = value; } }

        private string _sendtype;
        /// <summary>
        /// 发送方式
        /// </summary>
        public string sendType
        {
            get { return _sendtype; }
            set { _sendtype = value; }
        }
    }
}

namespace com.caldeto.msggate.common.protobuf.mt {
  public static class MTRequest {
    #region Static variables
    /// <summary>
    /// Set by the assigner callback, so it is null until the static constructor has run.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_mt_TRequest__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.mt.TRequest, global::com.caldeto.msggate.common.protobuf.mt.TRequest.Builder> internal__static_com_caldeto_msggate_common_protobuf_mt_TRequest__FieldAccessorTable;
    #endregion
    #region Descriptor
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only inside the assigner callback, so Descriptor is set once the static constructor
    /// finishes.
    /// </summary>
    private static pbd::FileDescriptor descriptor;

    static MTRequest() {
      // Serialized descriptor of the proto file, Base64-encoded; the protobuf runtime parses it,
      // not this code.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "Cg9NVFJlcXVlc3QucHJvdG8SJWNvbS54dWFud3UubXNnZ2F0ZS5jb21tb24u" +
          "cHJvdG9idWYubXQaEENvbW1vbkl0ZW0ucHJvdG8i6gMKCFRSZXF1ZXN0EkEK" +
          "BHR5cGUYASACKA4yMy5jb20ueHVhbnd1Lm1zZ2dhdGUuY29tbW9uLnByb3Rv" +
          "YnVmLm10LlRSZXF1ZXN0VHlwZRI2CgR1dWlkGAIgASgLMiguY29tLnh1YW53" +
          "dS5tc2dnYXRlLmNvbW1vbi5wcm90b2J1Zi5VVUlEEhEKCWJhdGNoTmFtZRgD" +
          "IAEoCRIUCgxkaXN0aW5jdEZsYWcYBCABKAgSOQoEdXNlchgFIAEoCzIrLmNv" +
          "bS54dWFud3UubXNnZ2F0ZS5jb21tb24ucHJvdG9idWYuQWNjb3VudBIPCgdz" +
          "cGVjTnVtGAYgASgJEhEKCWN1c3RvbU51bRgHIAEoCRIQCghncm91cE1zZxgI" +
          "IAEoDBIPCgdtYXNzTXNnGAkgASgMEhIKCmF0dHJpYnV0ZXMYCiABKAkSOQoE" +
          "aW5mbxgLIAEoCzIrLmNvbS54dWFud3UubXNnZ2F0ZS5jb21tb24ucHJvdG9i" +
          "dWYuQml6TWV0YRJECg1tbXNBdHRhY2htZW50GAwgAygLMi0uY29tLnh1YW53" +
          "dS5tc2dnYXRlLmNvbW1vbi5wcm90b2J1Zi5NZWRpYUl0ZW0SFQoNYXVkaXRp" +
          "bmdTdGF0ZRgNIAEoBRIMCgRmcm9tGA4gASgJKlQKDFRSZXF1ZXN0VHlwZRIJ" +
          "CgVMT0dJThAAEgoKBkxPR09VVBABEg0KCUtFRVBBTElWRRACEhAKDE1FU1NB" +
          "R0VfU0VOVBADEgwKCEFVRElUSU5HEAQ=");
      // The runtime calls this with the built root descriptor after the dependencies are resolved.
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        // Must come after the line above, because Descriptor reads the field just set. Index 0
        // ties this to TRequest being the first message type in the embedded data.
        internal__static_com_caldeto_msggate_common_protobuf_mt_TRequest__Descriptor = Descriptor.MessageTypes[0];
        // The table pairs these names with the descriptor's fields by position, so their order
        // must match the field order. Each name is looked up as a property on TRequest and its
        // Builder.
        internal__static_com_caldeto_msggate_common_protobuf_mt_TRequest__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.mt.TRequest, global::com.caldeto.msggate.common.protobuf.mt.TRequest.Builder>(internal__static_com_caldeto_msggate_common_protobuf_mt_TRequest__Descriptor,
                new string[] { "Type", "Uuid", "BatchName", "DistinctFlag", "User", "SpecNum", "CustomNum", "GroupMsg", "MassMsg", "Attributes", "Info", "MmsAttachment", "AuditingState", "From", });
        // No extension registry is handed back to the builder.
        return null;
      };
      // CommonItem.Descriptor is passed as a dependency, so its static setup runs first and its
      // types can be referenced.
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          global::com.caldeto.msggate.common.protobuf.CommonItem.Descriptor,
          }, assigner);
    }
    #endregion
    /// <summary>
    /// Adds nothing to the given registry.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
  }
}
