// Stand-in for the old Google.ProtocolBuffers runtime that 007_PostMsgNet's generated code was written against.
// It holds only the members that code calls; encoding and decoding are done by Google.Protobuf's
// CodedOutputStream/CodedInputStream, and the serialized .proto descriptors are read with Google.Protobuf's own parser.
using System;
using System.Collections.Generic;
using System.IO;
using pbx = global::Google.Protobuf;

namespace Google.ProtocolBuffers
{
    /// <summary>Immutable bytes of a bytes field.</summary>
    public sealed class ByteString
    {
        private readonly pbx::ByteString bytes;

        private ByteString(pbx::ByteString bytes)
        {
            this.bytes = bytes;
        }

        public static readonly ByteString Empty = new ByteString(pbx::ByteString.Empty);

        public static ByteString CopyFrom(byte[] data)
        {
            return new ByteString(pbx::ByteString.CopyFrom(data));
        }

        public int Length
        {
            get { return bytes.Length; }
        }

        public byte[] ToByteArray()
        {
            return bytes.ToByteArray();
        }
    }

    /// <summary>Registry of extensions; the project's schemas declare none.</summary>
    public sealed class ExtensionRegistry
    {
    }

    /// <summary>Thrown by Build() when a required field was not set.</summary>
    public sealed class UninitializedMessageException : Exception
    {
        public UninitializedMessageException(string messageName)
            : base("Message missing required fields: " + messageName)
        {
        }
    }

    /// <summary>Base of every generated message: serialization through Google.Protobuf and the static ParseFrom.</summary>
    public abstract class GeneratedMessage<TMessage, TBuilder>
        where TMessage : GeneratedMessage<TMessage, TBuilder>
        where TBuilder : GeneratedBuilder<TMessage, TBuilder>, new()
    {
        public abstract bool IsInitialized { get; }

        public abstract void WriteTo(pbx::CodedOutputStream output);

        public byte[] ToByteArray()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                pbx::CodedOutputStream output = new pbx::CodedOutputStream(stream);
                WriteTo(output);
                output.Flush();
                return stream.ToArray();
            }
        }

        public static TMessage ParseFrom(byte[] data)
        {
            return new TBuilder().MergeFrom(new pbx::CodedInputStream(data)).Build();
        }
    }

    /// <summary>Base of every generated builder: Build() refuses a message whose required fields are unset.</summary>
    public abstract class GeneratedBuilder<TMessage, TBuilder>
        where TMessage : GeneratedMessage<TMessage, TBuilder>
        where TBuilder : GeneratedBuilder<TMessage, TBuilder>, new()
    {
        protected abstract TMessage MessageBeingBuilt { get; }

        public abstract TBuilder MergeFrom(pbx::CodedInputStream input);

        public TMessage Build()
        {
            if (!MessageBeingBuilt.IsInitialized)
            {
                throw new UninitializedMessageException(typeof(TMessage).Name);
            }
            return MessageBeingBuilt;
        }
    }
}

namespace Google.ProtocolBuffers.Collections
{
    /// <summary>List behind a repeated field.</summary>
    public sealed class PopsicleList<T> : List<T>
    {
    }
}

namespace Google.ProtocolBuffers.FieldAccess
{
    /// <summary>Pairs a message descriptor with the property names of its fields, in field order.</summary>
    public sealed class FieldAccessorTable<TMessage, TBuilder>
    {
        private readonly Descriptors.MessageDescriptor descriptor;
        private readonly string[] propertyNames;

        public FieldAccessorTable(Descriptors.MessageDescriptor descriptor, string[] propertyNames)
        {
            this.descriptor = descriptor;
            this.propertyNames = propertyNames;
        }
    }
}

namespace Google.ProtocolBuffers.Descriptors
{
    using pbr = global::Google.Protobuf.Reflection;

    /// <summary>A .proto file, read from its serialized FileDescriptorProto by Google.Protobuf.</summary>
    public sealed class FileDescriptor
    {
        public delegate ExtensionRegistry InternalDescriptorAssigner(FileDescriptor descriptor);

        private readonly pbr::FileDescriptorProto proto;
        private readonly FileDescriptor[] dependencies;
        private readonly IList<MessageDescriptor> messageTypes;

        private FileDescriptor(pbr::FileDescriptorProto proto, FileDescriptor[] dependencies)
        {
            this.proto = proto;
            this.dependencies = dependencies;
            List<MessageDescriptor> types = new List<MessageDescriptor>();
            foreach (pbr::DescriptorProto message in proto.MessageType)
            {
                types.Add(new MessageDescriptor(message, this));
            }
            messageTypes = types.AsReadOnly();
        }

        public IList<MessageDescriptor> MessageTypes
        {
            get { return messageTypes; }
        }

        public static FileDescriptor InternalBuildGeneratedFileFrom(byte[] descriptorData, FileDescriptor[] dependencies, InternalDescriptorAssigner descriptorAssigner)
        {
            FileDescriptor result = new FileDescriptor(pbr::FileDescriptorProto.Parser.ParseFrom(descriptorData), dependencies);
            descriptorAssigner(result);
            return result;
        }
    }

    /// <summary>One message type of a FileDescriptor.</summary>
    public sealed class MessageDescriptor
    {
        private readonly pbr::DescriptorProto proto;
        private readonly FileDescriptor file;

        internal MessageDescriptor(pbr::DescriptorProto proto, FileDescriptor file)
        {
            this.proto = proto;
            this.file = file;
        }
    }
}
