/*
 * Builds the protobuf file descriptor for the PRequest message, along with the accessor table that
 * PRequest uses to reach its fields by name. The static constructor runs once per type load. It
 * decodes an embedded serialized descriptor, links it against the CommonItem descriptor it depends
 * on, and passes the result to a callback that fills the static fields. RegisterAllExtensions adds
 * nothing to the registry.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Net.Security;
using System.Xml.XPath;
using Google.ProtocolBuffers;
namespace com.caldeto.msggate.common.protobuf.pack {
  public static class PackRequest {
    #region Static variables
    /// <summary>
    /// Stays null until the assigner callback in the static constructor sets it.
    /// </summary>
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_pack_PRequest__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.pack.PRequest, global::com.caldeto.msggate.common.protobuf.pack.PRequest.Builder> internal__static_com_caldeto_msggate_common_protobuf_pack_PRequest__FieldAccessorTable;
    #endregion
    #region Descriptor
    public static Google.ProtocolBuffers.Descriptors.FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static Google.ProtocolBuffers.Descriptors.FileDescriptor descriptor;
    
    static PackRequest() {
      // The Base64 text holds the serialized descriptor bytes; only the protobuf library
      // interprets them.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "ChFQYWNrUmVxdWVzdC5wcm90bxInY29tLnh1YW53dS5tc2dnYXRlLmNvbW1vbi5wcm90b2J1Zi5wYWNrGhBDb21tb25JdGVtLnByb3RvIsoCCghQUmVxdWVz" + 
          "dBI6CghwYWNrVVVJRBgBIAIoCzIoLmNvbS54dWFud3UubXNnZ2F0ZS5jb21tb24ucHJvdG9idWYuVVVJRBI7CgliYXRjaFVVSUQYAiABKAsyKC5jb20u" + 
          "eHVhbnd1Lm1zZ2dhdGUuY29tbW9uLnByb3RvYnVmLlVVSUQSFwoPdmFsaWRGcmFtZUNvdW50GAMgAigFEhAKCHBvc3RUaW1lGAQgAigDEkEKCm1hc3NG" + 
          "cmFtZXMYBSADKAsyLS5jb20ueHVhbnd1Lm1zZ2dhdGUuY29tbW9uLnByb3RvYnVmLk1hc3NGcmFtZRJDCgtncm91cEZyYW1lcxgGIAMoCzIuLmNvbS54" + 
          "dWFud3UubXNnZ2F0ZS5jb21tb24ucHJvdG9idWYuR3JvdXBGcmFtZRISCgphdHRyaWJ1dGVzGAcgASgJ");
      // The library calls this after building root. Root is stored first because the next line
      // reads it back through the Descriptor property.
      Google.ProtocolBuffers.Descriptors.FileDescriptor.InternalDescriptorAssigner assigner = delegate(Google.ProtocolBuffers.Descriptors.FileDescriptor root) {
        descriptor = root;
        // Index 0 assumes PRequest is the first message type in the descriptor.
        internal__static_com_caldeto_msggate_common_protobuf_pack_PRequest__Descriptor = Descriptor.MessageTypes[0];
        // The seven names must match PRequest's property names in the descriptor's field order; a
        // mismatch breaks name-based access to those fields.
        internal__static_com_caldeto_msggate_common_protobuf_pack_PRequest__FieldAccessorTable =
            new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.pack.PRequest, global::com.caldeto.msggate.common.protobuf.pack.PRequest.Builder>(internal__static_com_caldeto_msggate_common_protobuf_pack_PRequest__Descriptor,
                new string[] { "PackUUID", "BatchUUID", "ValidFrameCount", "PostTime", "MassFrames", "GroupFrames", "Attributes", });
        // Returning null hands back no extension registry, so the descriptor is not re-parsed with
        // extensions.
        return null;
      };
      // CommonItem's descriptor is passed as a dependency so that field types declared there can
      // be resolved while building this one.
      Google.ProtocolBuffers.Descriptors.FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new Google.ProtocolBuffers.Descriptors.FileDescriptor[] {
          global::com.caldeto.msggate.common.protobuf.CommonItem.Descriptor, 
          }, assigner);
    }
    #endregion
    
    #region Extensions
    /// <summary>
    /// Empty because no extensions are declared here; calling it leaves the registry unchanged.
    /// </summary>
    public static void RegisterAllExtensions(Google.ProtocolBuffers.ExtensionRegistry registry) {
    }
    #endregion
  }
}
