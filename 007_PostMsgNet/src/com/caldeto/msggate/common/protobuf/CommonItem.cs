#pragma warning disable 1591, 0612
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace com.caldeto.msggate.common.protobuf {
  /// <summary>
  /// Static holder of the file-level descriptor state; it has no instances, and the CLR runs its
  /// static constructor exactly once, before any of its static members are first read.
  /// </summary>
  public static class CommonItem {
    #region Static variables
    /// <summary>
    /// Each message type has two statics that are paired by name: a MessageDescriptor and a
    /// FieldAccessorTable. Both stay null until the assigner delegate in the static constructor
    /// sets them, so they must only be read after the class is initialized.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_Account__Descriptor;
    /// <summary>
    /// The accessor table's type arguments tie it to a concrete message class and its Builder.
    /// Reflection-based access to Account fields goes through this table rather than through
    /// hand-written code.
    /// </summary>
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.Account, global::com.caldeto.msggate.common.protobuf.Account.Builder> internal__static_com_caldeto_msggate_common_protobuf_Account__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_UUID__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.UUID, global::com.caldeto.msggate.common.protobuf.UUID.Builder> internal__static_com_caldeto_msggate_common_protobuf_UUID__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_MediaItem__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MediaItem, global::com.caldeto.msggate.common.protobuf.MediaItem.Builder> internal__static_com_caldeto_msggate_common_protobuf_MediaItem__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_MsgContent__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MsgContent, global::com.caldeto.msggate.common.protobuf.MsgContent.Builder> internal__static_com_caldeto_msggate_common_protobuf_MsgContent__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_MsgItem__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MsgItem, global::com.caldeto.msggate.common.protobuf.MsgItem.Builder> internal__static_com_caldeto_msggate_common_protobuf_MsgItem__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_BizMeta__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.BizMeta, global::com.caldeto.msggate.common.protobuf.BizMeta.Builder> internal__static_com_caldeto_msggate_common_protobuf_BizMeta__FieldAccessorTable;
    /// <summary>
    /// MassPack and GroupPack get their own descriptor/table pairs even though both lists of
    /// accessor names start with Items; they stay separate message types with separate indexes.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_MassPack__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MassPack, global::com.caldeto.msggate.common.protobuf.MassPack.Builder> internal__static_com_caldeto_msggate_common_protobuf_MassPack__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_GroupPack__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.GroupPack, global::com.caldeto.msggate.common.protobuf.GroupPack.Builder> internal__static_com_caldeto_msggate_common_protobuf_GroupPack__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_MassFrame__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MassFrame, global::com.caldeto.msggate.common.protobuf.MassFrame.Builder> internal__static_com_caldeto_msggate_common_protobuf_MassFrame__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_GroupFrame__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.GroupFrame, global::com.caldeto.msggate.common.protobuf.GroupFrame.Builder> internal__static_com_caldeto_msggate_common_protobuf_GroupFrame__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_Ticket__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.Ticket, global::com.caldeto.msggate.common.protobuf.Ticket.Builder> internal__static_com_caldeto_msggate_common_protobuf_Ticket__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_StateItem__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.StateItem, global::com.caldeto.msggate.common.protobuf.StateItem.Builder> internal__static_com_caldeto_msggate_common_protobuf_StateItem__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_MOTicket__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MOTicket, global::com.caldeto.msggate.common.protobuf.MOTicket.Builder> internal__static_com_caldeto_msggate_common_protobuf_MOTicket__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_RespItem__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.RespItem, global::com.caldeto.msggate.common.protobuf.RespItem.Builder> internal__static_com_caldeto_msggate_common_protobuf_RespItem__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_TicketPack__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.TicketPack, global::com.caldeto.msggate.common.protobuf.TicketPack.Builder> internal__static_com_caldeto_msggate_common_protobuf_TicketPack__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_ReportPack__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.ReportPack, global::com.caldeto.msggate.common.protobuf.ReportPack.Builder> internal__static_com_caldeto_msggate_common_protobuf_ReportPack__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_MOTicketPack__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MOTicketPack, global::com.caldeto.msggate.common.protobuf.MOTicketPack.Builder> internal__static_com_caldeto_msggate_common_protobuf_MOTicketPack__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_com_caldeto_msggate_common_protobuf_RespPack__Descriptor;
    /// <summary>
    /// RespPack's pair is the last one and corresponds to index 17, the highest index the assigner
    /// reads from MessageTypes.
    /// </summary>
    internal static pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.RespPack, global::com.caldeto.msggate.common.protobuf.RespPack.Builder> internal__static_com_caldeto_msggate_common_protobuf_RespPack__FieldAccessorTable;
    #endregion
    #region Descriptor
    /// <summary>
    /// Returns the root descriptor that the assigner stored. Reading this property from outside
    /// triggers the static constructor first, so callers never see it before construction has run.
    /// </summary>
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Backing field, written only by the assigner delegate; the getter above never assigns it, so
    /// the delegate is the single point of initialization.
    /// </summary>
    private static pbd::FileDescriptor descriptor;
    
    /// <summary>
    /// The order of work is: decode the bytes, define the assigner, then call
    /// InternalBuildGeneratedFileFrom, which builds the descriptor and invokes the assigner. An
    /// exception thrown anywhere here surfaces to callers as a TypeInitializationException on first
    /// use of the class, and later uses of the class fail the same way.
    /// </summary>
    static CommonItem() {
      // Convert.FromBase64String throws FormatException if this literal is malformed. The decoded
      // bytes are a serialized file descriptor and must stay byte-for-byte consistent with the
      // message classes and the accessor names below, so edit it only together with them.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "ChBDb21tb25JdGVtLnByb3RvEiJjb20ueHVhbnd1Lm1zZ2dhdGUuY29tbW9u" +
          "LnByb3RvYnVmIikKB0FjY291bnQSDAoEbmFtZRgBIAIoCRIQCghwYXNzd29y" +
          "ZBgCIAIoCSIxCgRVVUlEEhMKC21vc3RzaWdiaXRzGAEgAigDEhQKDGxlYXN0" +
          "c2lnYml0cxgCIAIoAyI6CglNZWRpYUl0ZW0SEQoJbWVkaWFUeXBlGAEgAigF" +
          "EgwKBG1ldGEYAiABKAkSDAoEZGF0YRgDIAIoDCJcCgpNc2dDb250ZW50Eg8K" +
          "B2NvbnRlbnQYAiACKAkSPQoGbWVkaWFzGAMgAygLMi0uY29tLnh1YW53dS5t" +
          "c2dnYXRlLmNvbW1vbi5wcm90b2J1Zi5NZWRpYUl0ZW0ikgEKB01zZ0l0ZW0S" +
          "DQoFcGhvbmUYASACKAkSPwoHY29udGVudBgCIAEoCzIuLmNvbS54dWFud3Uu" +
          "bXNnZ2F0ZS5jb21tb24ucHJvdG9idWYuTXNnQ29udGVudBITCgtjdXN0b21N" +
          "c2dJRBgDIAEoCRIRCgljdXN0b21OdW0YBCABKAkSDwoHdmlwRmxhZxgFIAEo" +
          "CCLgAgoHQml6TWV0YRIQCghzZW5kVHlwZRgBIAIoBRIPCgdtc2dUeXBlGAIg" +
          "ASgFEg8KB2JpelR5cGUYAyACKAUSEAoIbXNnQ291bnQYBCABKAUSFQoNYXNz" +
          "aWduU3BlY0lEcxgFIAEoCRIYChBhc3NpZ25DaGFubmVsSURzGAYgASgJEhAK" +
          "CHByaW9yaXR5GAcgASgFEg8KB3NwZWNOdW0YCCABKAkSDQoFbGV2ZWwYCSAB" +
          "KAUSEQoJY3VzdG9tTnVtGAogASgJEhQKDHJldHJpZXZlVGltZRgLIAEoAxIQ" +
          "Cghwb3N0VGltZRgMIAEoAxIUCgxzY2hlZHVsZVRpbWUYDSABKAMSEAoIZGVh" +
          "ZGxpbmUYDiABKAMSDwoHYm9lVGltZRgPIAEoAxIPCgdlb2VUaW1lGBAgASgD" +
          "EhMKC3JlcG9ydFN0YXRlGBEgASgIEhIKCnBhcmFtZXRlcnMYEiABKAkihwEK" +
          "CE1hc3NQYWNrEjoKBWl0ZW1zGAEgAygLMisuY29tLnh1YW53dS5tc2dnYXRl" +
          "LmNvbW1vbi5wcm90b2J1Zi5Nc2dJdGVtEj8KB2NvbnRlbnQYAiACKAsyLi5j" +
          "b20ueHVhbnd1Lm1zZ2dhdGUuY29tbW9uLnByb3RvYnVmLk1zZ0NvbnRlbnQi" +
          "RwoJR3JvdXBQYWNrEjoKBWl0ZW1zGAEgAygLMisuY29tLnh1YW53dS5tc2dn" +
          "YXRlLmNvbW1vbi5wcm90b2J1Zi5Nc2dJdGVtIncKCU1hc3NGcmFtZRILCgNw" +
          "aWQYASACKAMSOQoEbWV0YRgCIAIoCzIrLmNvbS54dWFud3UubXNnZ2F0ZS5j" +
          "b21tb24ucHJvdG9idWYuQml6TWV0YRIMCgRwYWNrGAMgAigMEhQKDGVudGVy" +
          "cHJpc2VJRBgEIAIoBSJ4CgpHcm91cEZyYW1lEgsKA3BpZBgBIAIoAxI5CgRt" +
          "ZXRhGAIgAigLMisuY29tLnh1YW53dS5tc2dnYXRlLmNvbW1vbi5wcm90b2J1" +
          "Zi5CaXpNZXRhEgwKBHBhY2sYAyACKAwSFAoMZW50ZXJwcmlzZUlEGAQgAigF" +
          "IuICCgZUaWNrZXQSDQoFbXNnSUQYASACKAkSDwoHZnJhbWVJRBgCIAIoAxIN" +
          "CgVwaG9uZRgDIAIoCRIPCgdzbXNUeXBlGAQgAigFEg0KBXRvdGFsGAUgAigF" +
          "Eg4KBm51bWJlchgGIAIoBRIRCglzcGVjTnVtZXIYCiACKAkSDgoGZm9ybWF0" +
          "GAcgAigFEg8KB2NvbnRlbnQYCCACKAkSFQoNZ3JvdXBJZGVudGl0eRgJIAIo" +
          "BRIKCgJpZBgLIAIoAxIWCg5zZXF1ZW5jZU51bWJlchgMIAIoAxIQCghwYXJl" +
          "bnRJRBgNIAEoAxINCgVzdGF0ZRgOIAIoBRITCgtjdXN0b21Nc2dJRBgPIAEo" +
          "CRIWCg5zdWJtaXRSZXNwVGltZRgQIAIoAxIUCgxvcmlnaW5SZXN1bHQYESAC" +
          "KAkSEQoJc2lnbmF0dXJlGBIgASgJEhMKC3NpZ0xvY2F0aW9uGBMgASgIIu8B" +
          "CglTdGF0ZUl0ZW0SDQoFbXNnSUQYASACKAkSEgoKc3VibWl0VGltZRgCIAIo" +
          "AxIQCghkb25lVGltZRgDIAIoAxINCgVzdGF0ZRgEIAIoBRIRCglkZXN0UGhv" +
          "bmUYBSACKAkSFAoMc21zY1NlcXVlbmNlGAYgASgDEhQKDG9yaWdpblJlc3Vs" +
          "dBgHIAIoCRI5CgdiYXRjaElEGAggASgLMiguY29tLnh1YW53dS5tc2dnYXRl" +
          "LmNvbW1vbi5wcm90b2J1Zi5VVUlEEhMKC2N1c3RvbU1zZ0lEGAkgASgJEg8K" +
          "B3Jlc2VydmUYCiABKAkiggEKCE1PVGlja2V0EgwKBHR5cGUYASACKAUSDQoF" +
          "bXNnSUQYAiACKAkSEgoKc3BlY051bWJlchgDIAIoCRITCgtzZXJ2aWNlVHlw" +
          "ZRgEIAIoCRINCgVwaG9uZRgFIAIoCRIPCgdjb250ZW50GAYgAigJEhAKCHBv" +
          "c3RUaW1lGAcgAigDIuUBCghSZXNwSXRlbRI5CgdiYXRjaElEGAEgAigLMigu" +
          "Y29tLnh1YW53dS5tc2dnYXRlLmNvbW1vbi5wcm90b2J1Zi5VVUlEEg0KBW1z" +
          "Z0lEGAIgAigJEhMKC2N1c3RvbU1zZ0lEGAMgASgJEg0KBXBob25lGAQgAigJ" +
          "Eg0KBXRvdGFsGAUgASgFEg4KBm51bWJlchgGIAEoBRINCgVzdGF0ZRgHIAIo" +
          "BRIWCg5zdWJtaXRSZXNwVGltZRgIIAIoAxIUCgxvcmlnaW5SZXN1bHQYCSAC" +
          "KAkSDwoHcmVzZXJ2ZRgKIAEoCSJJCgpUaWNrZXRQYWNrEjsKB3RpY2tldHMY" +
          "ASADKAsyKi5jb20ueHVhbnd1Lm1zZ2dhdGUuY29tbW9uLnByb3RvYnVmLlRp" +
          "Y2tldCJOCgpSZXBvcnRQYWNrEkAKCXN0YXRlSXRlbRgBIAMoCzItLmNvbS54" +
          "dWFud3UubXNnZ2F0ZS5jb21tb24ucHJvdG9idWYuU3RhdGVJdGVtIksKDE1P" +
          "VGlja2V0UGFjaxI7CgVpdGVtcxgBIAMoCzIsLmNvbS54dWFud3UubXNnZ2F0" +
          "ZS5jb21tb24ucHJvdG9idWYuTU9UaWNrZXQiRwoIUmVzcFBhY2sSOwoFaXRl" +
          "bXMYASADKAsyLC5jb20ueHVhbnd1Lm1zZ2dhdGUuY29tbW9uLnByb3RvYnVm" +
          "LlJlc3BJdGVtKp4BCghPTXNnVHlwZRIJCgVMT0dJThAAEgoKBkxPR09VVBAB" +
          "Eg0KCUtFRVBBTElWRRACEggKBFJFU1AQAxIKCgZSRVBPUlQQBBIGCgJNTxAF" +
          "Eg0KCUZJTkRfUkVTUBAGEg8KC0ZJTkRfUkVQT1JUEAcSEAoMQUNDT1VOVF9J" +
          "TkZPEAgSDgoKTU9ESUZZX1BXRBAJEgwKCEJJWl9UWVBFEAoqsAIKBlJlc3Vs" +
          "dBILCgdTVUNDRVNTEAASHAoPSU5WQUxJRF9BQ0NPVU5UEP///////////wES" +
          "GgoNSU5WQUxJRF9QQVJBTRD+//////////8BEisKHkFDQ09VTlRfTk9UX0VY" +
          "SVNUX09SX1dST05HX1BJThD6//////////8BEiYKGUNBUElUQUxfQUNDT1VO" +
          "VF9OT1RfRVhJU1QQ9///////////ARIbCg5UT09fTEFSR0VfUEFDSxD1//" +
          "////////8BEhwKD05PX1NBVkVfQUNDT1VOVBD0//////////8BEhsKDk5P" +
          "VF9BTExPV19TRU5EEPP//////////wESGAoLSU5ORVJfRVJST1IQnf//////" +
          "////ARIYCgtPVEhFUl9FUlJPUhCc//////////8B");
      // The callback receives the fully built root descriptor. All statics are assigned inside it,
      // not after the build call, because the library delivers the root here.
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        // This must be the first assignment: every following line reads the Descriptor property,
        // which would return null and throw on MessageTypes if descriptor were still unset.
        descriptor = root;
        // MessageTypes is indexed in the order the message types appear in the serialized
        // descriptor, so index 0 must be Account. Shifting an index would bind a class to another
        // type's descriptor.
        internal__static_com_caldeto_msggate_common_protobuf_Account__Descriptor = Descriptor.MessageTypes[0];
        // The string array names the C# properties that the table pairs with the descriptor's
        // fields by position. Account has two, so field 0 maps to Name and field 1 maps to
        // Password; the number and order of names must match the descriptor's fields.
        internal__static_com_caldeto_msggate_common_protobuf_Account__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.Account, global::com.caldeto.msggate.common.protobuf.Account.Builder>(internal__static_com_caldeto_msggate_common_protobuf_Account__Descriptor,
                new string[] { "Name", "Password", });
        // UUID sits at index 1 and has two accessors, Mostsigbits then Leastsigbits, which map to
        // its fields 0 and 1 in that order.
        internal__static_com_caldeto_msggate_common_protobuf_UUID__Descriptor = Descriptor.MessageTypes[1];
        internal__static_com_caldeto_msggate_common_protobuf_UUID__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.UUID, global::com.caldeto.msggate.common.protobuf.UUID.Builder>(internal__static_com_caldeto_msggate_common_protobuf_UUID__Descriptor,
                new string[] { "Mostsigbits", "Leastsigbits", });
        // MediaItem sits at index 2 and lists three accessors, so its fields 0, 1 and 2 map to
        // MediaType, Meta and Data respectively.
        internal__static_com_caldeto_msggate_common_protobuf_MediaItem__Descriptor = Descriptor.MessageTypes[2];
        internal__static_com_caldeto_msggate_common_protobuf_MediaItem__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MediaItem, global::com.caldeto.msggate.common.protobuf.MediaItem.Builder>(internal__static_com_caldeto_msggate_common_protobuf_MediaItem__Descriptor,
                new string[] { "MediaType", "Meta", "Data", });
        // MsgContent sits at index 3 with accessors Content and Medias; the ordering rule applies
        // as for the other types, with Content bound to field 0.
        internal__static_com_caldeto_msggate_common_protobuf_MsgContent__Descriptor = Descriptor.MessageTypes[3];
        internal__static_com_caldeto_msggate_common_protobuf_MsgContent__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MsgContent, global::com.caldeto.msggate.common.protobuf.MsgContent.Builder>(internal__static_com_caldeto_msggate_common_protobuf_MsgContent__Descriptor,
                new string[] { "Content", "Medias", });
        // MsgItem sits at index 4 with five accessors; VipFlag, the fifth, binds to field 4.
        internal__static_com_caldeto_msggate_common_protobuf_MsgItem__Descriptor = Descriptor.MessageTypes[4];
        internal__static_com_caldeto_msggate_common_protobuf_MsgItem__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MsgItem, global::com.caldeto.msggate.common.protobuf.MsgItem.Builder>(internal__static_com_caldeto_msggate_common_protobuf_MsgItem__Descriptor,
                new string[] { "Phone", "Content", "CustomMsgID", "CustomNum", "VipFlag", });
        // BizMeta sits at index 5 and has the longest name list after Ticket: eighteen names,
        // covering fields 0 (SendType) through 17 (Parameters). Inserting a name in the middle
        // would shift every later binding by one.
        internal__static_com_caldeto_msggate_common_protobuf_BizMeta__Descriptor = Descriptor.MessageTypes[5];
        internal__static_com_caldeto_msggate_common_protobuf_BizMeta__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.BizMeta, global::com.caldeto.msggate.common.protobuf.BizMeta.Builder>(internal__static_com_caldeto_msggate_common_protobuf_BizMeta__Descriptor,
                new string[] { "SendType", "MsgType", "BizType", "MsgCount", "AssignSpecIDs", "AssignChannelIDs", "Priority", "SpecNum", "Level", "CustomNum", "RetrieveTime", "PostTime", "ScheduleTime", "Deadline", "BoeTime", "EoeTime", "ReportState", "Parameters", });
        // MassPack sits at index 6 and binds Items to field 0 and Content to field 1.
        internal__static_com_caldeto_msggate_common_protobuf_MassPack__Descriptor = Descriptor.MessageTypes[6];
        internal__static_com_caldeto_msggate_common_protobuf_MassPack__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MassPack, global::com.caldeto.msggate.common.protobuf.MassPack.Builder>(internal__static_com_caldeto_msggate_common_protobuf_MassPack__Descriptor,
                new string[] { "Items", "Content", });
        // GroupPack sits at index 7 and, unlike MassPack, has the single accessor Items.
        internal__static_com_caldeto_msggate_common_protobuf_GroupPack__Descriptor = Descriptor.MessageTypes[7];
        internal__static_com_caldeto_msggate_common_protobuf_GroupPack__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.GroupPack, global::com.caldeto.msggate.common.protobuf.GroupPack.Builder>(internal__static_com_caldeto_msggate_common_protobuf_GroupPack__Descriptor,
                new string[] { "Items", });
        // MassFrame sits at index 8; its four names are Pid, Meta, Pack and EnterpriseID.
        internal__static_com_caldeto_msggate_common_protobuf_MassFrame__Descriptor = Descriptor.MessageTypes[8];
        internal__static_com_caldeto_msggate_common_protobuf_MassFrame__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MassFrame, global::com.caldeto.msggate.common.protobuf.MassFrame.Builder>(internal__static_com_caldeto_msggate_common_protobuf_MassFrame__Descriptor,
                new string[] { "Pid", "Meta", "Pack", "EnterpriseID", });
        // GroupFrame sits at index 9 and uses the same four accessor names as MassFrame, but it
        // gets its own descriptor and its own table typed to GroupFrame and its Builder.
        internal__static_com_caldeto_msggate_common_protobuf_GroupFrame__Descriptor = Descriptor.MessageTypes[9];
        internal__static_com_caldeto_msggate_common_protobuf_GroupFrame__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.GroupFrame, global::com.caldeto.msggate.common.protobuf.GroupFrame.Builder>(internal__static_com_caldeto_msggate_common_protobuf_GroupFrame__Descriptor,
                new string[] { "Pid", "Meta", "Pack", "EnterpriseID", });
        // Ticket sits at index 10 and has the longest list, nineteen names: fields 0 (MsgID)
        // through 18 (SigLocation). Names such as SpecNumer must match the property names on
        // Ticket and its Builder exactly, letter for letter.
        internal__static_com_caldeto_msggate_common_protobuf_Ticket__Descriptor = Descriptor.MessageTypes[10];
        internal__static_com_caldeto_msggate_common_protobuf_Ticket__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.Ticket, global::com.caldeto.msggate.common.protobuf.Ticket.Builder>(internal__static_com_caldeto_msggate_common_protobuf_Ticket__Descriptor,
                new string[] { "MsgID", "FrameID", "Phone", "SmsType", "Total", "Number", "SpecNumer", "Format", "Content", "GroupIdentity", "Id", "SequenceNumber", "ParentID", "State", "CustomMsgID", "SubmitRespTime", "OriginResult", "Signature", "SigLocation", });
        // StateItem sits at index 11 with ten accessors, from MsgID at field 0 to Reserve at field
        // 9.
        internal__static_com_caldeto_msggate_common_protobuf_StateItem__Descriptor = Descriptor.MessageTypes[11];
        internal__static_com_caldeto_msggate_common_protobuf_StateItem__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.StateItem, global::com.caldeto.msggate.common.protobuf.StateItem.Builder>(internal__static_com_caldeto_msggate_common_protobuf_StateItem__Descriptor,
                new string[] { "MsgID", "SubmitTime", "DoneTime", "State", "DestPhone", "SmscSequence", "OriginResult", "BatchID", "CustomMsgID", "Reserve", });
        // MOTicket sits at index 12 with seven accessors, ending with PostTime at field 6.
        internal__static_com_caldeto_msggate_common_protobuf_MOTicket__Descriptor = Descriptor.MessageTypes[12];
        internal__static_com_caldeto_msggate_common_protobuf_MOTicket__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MOTicket, global::com.caldeto.msggate.common.protobuf.MOTicket.Builder>(internal__static_com_caldeto_msggate_common_protobuf_MOTicket__Descriptor,
                new string[] { "Type", "MsgID", "SpecNumber", "ServiceType", "Phone", "Content", "PostTime", });
        // RespItem sits at index 13 with ten accessors; BatchID comes first here, while in
        // StateItem it is eighth, so each table follows its own type's field order.
        internal__static_com_caldeto_msggate_common_protobuf_RespItem__Descriptor = Descriptor.MessageTypes[13];
        internal__static_com_caldeto_msggate_common_protobuf_RespItem__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.RespItem, global::com.caldeto.msggate.common.protobuf.RespItem.Builder>(internal__static_com_caldeto_msggate_common_protobuf_RespItem__Descriptor,
                new string[] { "BatchID", "MsgID", "CustomMsgID", "Phone", "Total", "Number", "State", "SubmitRespTime", "OriginResult", "Reserve", });
        // TicketPack sits at index 14; its one accessor is Tickets.
        internal__static_com_caldeto_msggate_common_protobuf_TicketPack__Descriptor = Descriptor.MessageTypes[14];
        internal__static_com_caldeto_msggate_common_protobuf_TicketPack__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.TicketPack, global::com.caldeto.msggate.common.protobuf.TicketPack.Builder>(internal__static_com_caldeto_msggate_common_protobuf_TicketPack__Descriptor,
                new string[] { "Tickets", });
        // ReportPack sits at index 15; its one accessor is named StateItem, the same name as the
        // message type at index 11, and it is bound only by position within ReportPack.
        internal__static_com_caldeto_msggate_common_protobuf_ReportPack__Descriptor = Descriptor.MessageTypes[15];
        internal__static_com_caldeto_msggate_common_protobuf_ReportPack__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.ReportPack, global::com.caldeto.msggate.common.protobuf.ReportPack.Builder>(internal__static_com_caldeto_msggate_common_protobuf_ReportPack__Descriptor,
                new string[] { "StateItem", });
        // MOTicketPack sits at index 16 with the single accessor Items.
        internal__static_com_caldeto_msggate_common_protobuf_MOTicketPack__Descriptor = Descriptor.MessageTypes[16];
        internal__static_com_caldeto_msggate_common_protobuf_MOTicketPack__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.MOTicketPack, global::com.caldeto.msggate.common.protobuf.MOTicketPack.Builder>(internal__static_com_caldeto_msggate_common_protobuf_MOTicketPack__Descriptor,
                new string[] { "Items", });
        // RespPack sits at index 17, the last index read, so the serialized descriptor must hold
        // at least eighteen message types or this line throws.
        internal__static_com_caldeto_msggate_common_protobuf_RespPack__Descriptor = Descriptor.MessageTypes[17];
        internal__static_com_caldeto_msggate_common_protobuf_RespPack__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::com.caldeto.msggate.common.protobuf.RespPack, global::com.caldeto.msggate.common.protobuf.RespPack.Builder>(internal__static_com_caldeto_msggate_common_protobuf_RespPack__Descriptor,
                new string[] { "Items", });
        // Returning null gives the library no extension registry, so it does not re-parse the
        // descriptor's options with extensions.
        return null;
      };
      // The empty dependency array means the file imports no other descriptor files, so any type a
      // field refers to must be defined within this same serialized descriptor. The library builds
      // the root from the bytes and then calls the assigner.
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          }, assigner);
    }
    #endregion
    
    /// <summary>
    /// Adds nothing to the registry it is given, because this class registers no extensions.
    /// Calling it still triggers the static constructor like any other static member access.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
  }
}

#endregion Designer generated code
