using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

namespace BI
{

	[DebuggerDisplay("{ToString(),nq}")]
	public sealed class SingularSessionRequest: IMessage<SingularSessionRequest>, IMessage, IEquatable<SingularSessionRequest>, IDeepCloneable<SingularSessionRequest>, IBufferMessage
	{
		private static readonly MessageParser<SingularSessionRequest> _parser =
		   new(() => new SingularSessionRequest());

		private static readonly FieldCodec<SingularDeviceIdentifier> _repeated_deviceIdentifiers_codec =
			FieldCodec.ForMessage(10u, SingularDeviceIdentifier.Parser);

		private UnknownFieldSet _unknownFields;

		public const int DeviceIdentifiersFieldNumber = 1;
		public const int SharedDataFieldNumber = 2;
		public const int ApplicationVersionFieldNumber = 3;
		public const int InstallFieldNumber = 4;
		public const int InstallTimeFieldNumber = 5;
		public const int UpdateTimeFieldNumber = 6;
		public const int InstallSourceFieldNumber = 7;
		public const int InstallReceiptFieldNumber = 8;
		public const int OpenuriFieldNumber = 9;
		public const int DdlEnabledFieldNumber = 10;
		public const int SingularLinkResolveRequiredFieldNumber = 11;
		public const int InstallRefFieldNumber = 12;
		public const int MetaRefFieldNumber = 13;
		public const int AttributionTokenFieldNumber = 14;

		private readonly RepeatedField<SingularDeviceIdentifier> deviceIdentifiers_ = new RepeatedField<SingularDeviceIdentifier>();
		private SingularSharedData sharedData_;
		private string applicationVersion_ = "";
		private bool install_;
		private long installTime_;
		private long updateTime_;
		private string installSource_ = "";
		private string installReceipt_ = "";
		private string openuri_ = "";
		private bool ddlEnabled_;
		private bool singularLinkResolveRequired_;
		private string installRef_ = "";
		private string metaRef_ = "";
		private string attributionToken_ = "";

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public static MessageParser<SingularSessionRequest> Parser => _parser;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public static MessageDescriptor Descriptor => BIReflection.Descriptor.MessageTypes[75];

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		MessageDescriptor IMessage.Descriptor => Descriptor;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public SingularSessionRequest()
		{
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public SingularSessionRequest(SingularSessionRequest other) : this()
		{
			deviceIdentifiers_ = other.deviceIdentifiers_.Clone();
			sharedData_ = other.sharedData_?.Clone();
			applicationVersion_ = other.applicationVersion_;
			install_ = other.install_;
			installTime_ = other.installTime_;
			updateTime_ = other.updateTime_;
			installSource_ = other.installSource_;
			installReceipt_ = other.installReceipt_;
			openuri_ = other.openuri_;
			ddlEnabled_ = other.ddlEnabled_;
			singularLinkResolveRequired_ = other.singularLinkResolveRequired_;
			installRef_ = other.installRef_;
			metaRef_ = other.metaRef_;
			attributionToken_ = other.attributionToken_;
			_unknownFields = UnknownFieldSet.Clone(other._unknownFields);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public SingularSessionRequest Clone()
		{
			return new SingularSessionRequest(this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public RepeatedField<SingularDeviceIdentifier> DeviceIdentifiers => deviceIdentifiers_;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public SingularSharedData SharedData
		{
			get => sharedData_;
			set => sharedData_ = value;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public string ApplicationVersion
		{
			get => applicationVersion_;
			set => applicationVersion_ = ProtoPreconditions.CheckNotNull(value, "value");
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public bool Install
		{
			get => install_;
			set => install_ = value;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public long InstallTime
		{
			get => installTime_;
			set => installTime_ = value;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public long UpdateTime
		{
			get => updateTime_;
			set => updateTime_ = value;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public string InstallSource
		{
			get => installSource_;
			set => installSource_ = ProtoPreconditions.CheckNotNull(value, "value");
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public string InstallReceipt
		{
			get => installReceipt_;
			set => installReceipt_ = ProtoPreconditions.CheckNotNull(value, "value");
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public string Openuri
		{
			get => openuri_;
			set => openuri_ = ProtoPreconditions.CheckNotNull(value, "value");
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public bool DdlEnabled
		{
			get => ddlEnabled_;
			set => ddlEnabled_ = value;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public bool SingularLinkResolveRequired
		{
			get => singularLinkResolveRequired_;
			set => singularLinkResolveRequired_ = value;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public string InstallRef
		{
			get => installRef_;
			set => installRef_ = ProtoPreconditions.CheckNotNull(value, "value");
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public string MetaRef
		{
			get => metaRef_;
			set => metaRef_ = ProtoPreconditions.CheckNotNull(value, "value");
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public string AttributionToken
		{
			get => attributionToken_;
			set => attributionToken_ = ProtoPreconditions.CheckNotNull(value, "value");
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public override bool Equals(object other)
		{
			return Equals(other as SingularSessionRequest);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public bool Equals(SingularSessionRequest other)
		{
			if (ReferenceEquals(other, null)) return false;
			if (ReferenceEquals(other, this)) return true;
			if (!deviceIdentifiers_.Equals(other.deviceIdentifiers_)) return false;
			if (!Equals(SharedData, other.SharedData)) return false;
			if (ApplicationVersion != other.ApplicationVersion) return false;
			if (Install != other.Install) return false;
			if (InstallTime != other.InstallTime) return false;
			if (UpdateTime != other.UpdateTime) return false;
			if (InstallSource != other.InstallSource) return false;
			if (InstallReceipt != other.InstallReceipt) return false;
			if (Openuri != other.Openuri) return false;
			if (DdlEnabled != other.DdlEnabled) return false;
			if (SingularLinkResolveRequired != other.SingularLinkResolveRequired) return false;
			if (InstallRef != other.InstallRef) return false;
			if (MetaRef != other.MetaRef) return false;
			if (AttributionToken != other.AttributionToken) return false;
			return Equals(_unknownFields, other._unknownFields);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public override int GetHashCode()
		{
			int hash = 1;
			hash ^= deviceIdentifiers_.GetHashCode();
			if (sharedData_ != null) hash ^= SharedData.GetHashCode();
			if (ApplicationVersion.Length != 0) hash ^= ApplicationVersion.GetHashCode();
			if (Install) hash ^= Install.GetHashCode();
			if (InstallTime != 0L) hash ^= InstallTime.GetHashCode();
			if (UpdateTime != 0L) hash ^= UpdateTime.GetHashCode();
			if (InstallSource.Length != 0) hash ^= InstallSource.GetHashCode();
			if (InstallReceipt.Length != 0) hash ^= InstallReceipt.GetHashCode();
			if (Openuri.Length != 0) hash ^= Openuri.GetHashCode();
			if (DdlEnabled) hash ^= DdlEnabled.GetHashCode();
			if (SingularLinkResolveRequired) hash ^= SingularLinkResolveRequired.GetHashCode();
			if (InstallRef.Length != 0) hash ^= InstallRef.GetHashCode();
			if (MetaRef.Length != 0) hash ^= MetaRef.GetHashCode();
			if (AttributionToken.Length != 0) hash ^= AttributionToken.GetHashCode();
			if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
			return hash;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public override string ToString()
		{
			return JsonFormatter.ToDiagnosticString(this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public void WriteTo(CodedOutputStream output)
		{
			output.WriteRawMessage(this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		void IBufferMessage.InternalWriteTo(ref WriteContext output)
		{
			deviceIdentifiers_.WriteTo(ref output, _repeated_deviceIdentifiers_codec);
			if (sharedData_ != null)
			{
				output.WriteRawTag(18);
				output.WriteMessage(SharedData);
			}
			if (ApplicationVersion.Length != 0)
			{
				output.WriteRawTag(26);
				output.WriteString(ApplicationVersion);
			}
			if (Install)
			{
				output.WriteRawTag(32);
				output.WriteBool(Install);
			}
			if (InstallTime != 0L)
			{
				output.WriteRawTag(40);
				output.WriteInt64(InstallTime);
			}
			if (UpdateTime != 0L)
			{
				output.WriteRawTag(48);
				output.WriteInt64(UpdateTime);
			}
			if (InstallSource.Length != 0)
			{
				output.WriteRawTag(58);
				output.WriteString(InstallSource);
			}
			if (InstallReceipt.Length != 0)
			{
				output.WriteRawTag(66);
				output.WriteString(InstallReceipt);
			}
			if (Openuri.Length != 0)
			{
				output.WriteRawTag(74);
				output.WriteString(Openuri);
			}
			if (DdlEnabled)
			{
				output.WriteRawTag(80);
				output.WriteBool(DdlEnabled);
			}
			if (SingularLinkResolveRequired)
			{
				output.WriteRawTag(88);
				output.WriteBool(SingularLinkResolveRequired);
			}
			if (InstallRef.Length != 0)
			{
				output.WriteRawTag(98);
				output.WriteString(InstallRef);
			}
			if (MetaRef.Length != 0)
			{
				output.WriteRawTag(106);
				output.WriteString(MetaRef);
			}
			if (AttributionToken.Length != 0)
			{
				output.WriteRawTag(114);
				output.WriteString(AttributionToken);
			}
			if (_unknownFields != null)
			{
				_unknownFields.WriteTo(ref output);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public int CalculateSize()
		{
			int size = 0;
			size += deviceIdentifiers_.CalculateSize(_repeated_deviceIdentifiers_codec);
			if (sharedData_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(SharedData);
			if (ApplicationVersion.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ApplicationVersion);
			if (Install) size += 1 + 1;
			if (InstallTime != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(InstallTime);
			if (UpdateTime != 0L) size += 1 + CodedOutputStream.ComputeInt64Size(UpdateTime);
			if (InstallSource.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(InstallSource);
			if (InstallReceipt.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(InstallReceipt);
			if (Openuri.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Openuri);
			if (DdlEnabled) size += 1 + 1;
			if (SingularLinkResolveRequired) size += 1 + 1;
			if (InstallRef.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(InstallRef);
			if (MetaRef.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(MetaRef);
			if (AttributionToken.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(AttributionToken);
			if (_unknownFields != null) size += _unknownFields.CalculateSize();
			return size;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public void MergeFrom(SingularSessionRequest other)
		{
			if (other == null) return;
			deviceIdentifiers_.Add((IEnumerable<SingularDeviceIdentifier>)other.deviceIdentifiers_);
			if (other.sharedData_ != null)
			{
				if (sharedData_ == null)
				{
					SharedData = new SingularSharedData();
				}
				SharedData.MergeFrom(other.SharedData);
			}
			if (other.ApplicationVersion.Length != 0) ApplicationVersion = other.ApplicationVersion;
			if (other.Install) Install = other.Install;
			if (other.InstallTime != 0L) InstallTime = other.InstallTime;
			if (other.UpdateTime != 0L) UpdateTime = other.UpdateTime;
			if (other.InstallSource.Length != 0) InstallSource = other.InstallSource;
			if (other.InstallReceipt.Length != 0) InstallReceipt = other.InstallReceipt;
			if (other.Openuri.Length != 0) Openuri = other.Openuri;
			if (other.DdlEnabled) DdlEnabled = other.DdlEnabled;
			if (other.SingularLinkResolveRequired) SingularLinkResolveRequired = other.SingularLinkResolveRequired;
			if (other.InstallRef.Length != 0) InstallRef = other.InstallRef;
			if (other.MetaRef.Length != 0) MetaRef = other.MetaRef;
			if (other.AttributionToken.Length != 0) AttributionToken = other.AttributionToken;
			_unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public void MergeFrom(CodedInputStream input)
		{
			input.ReadRawMessage(this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		void IBufferMessage.InternalMergeFrom(ref ParseContext input)
		{
			uint tag;
			while ((tag = input.ReadTag()) != 0u)
			{
				if ((tag & 7u) == 4u)
				{
					return;
				}
				switch (tag)
				{
					case 10:
						deviceIdentifiers_.AddEntriesFrom(ref input, _repeated_deviceIdentifiers_codec);
						break;
					case 18:
						if (sharedData_ == null)
						{
							SharedData = new SingularSharedData();
						}
						input.ReadMessage(SharedData);
						break;
					case 26:
						ApplicationVersion = input.ReadString();
						break;
					case 32:
						Install = input.ReadBool();
						break;
					case 40:
						InstallTime = input.ReadInt64();
						break;
					case 48:
						UpdateTime = input.ReadInt64();
						break;
					case 58:
						InstallSource = input.ReadString();
						break;
					case 66:
						InstallReceipt = input.ReadString();
						break;
					case 74:
						Openuri = input.ReadString();
						break;
					case 80:
						DdlEnabled = input.ReadBool();
						break;
					case 88:
						SingularLinkResolveRequired = input.ReadBool();
						break;
					case 98:
						InstallRef = input.ReadString();
						break;
					case 106:
						MetaRef = input.ReadString();
						break;
					case 114:
						AttributionToken = input.ReadString();
						break;
					default:
						_unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
						break;
				}
			}
		}
	}

	[DebuggerDisplay("{ToString(),nq}")]
	public sealed class SingularEventRequest : IMessage<SingularEventRequest>, IMessage, IEquatable<SingularEventRequest>, IDeepCloneable<SingularEventRequest>, IBufferMessage
	{
		private static readonly MessageParser<SingularEventRequest> _parser =
		 new(() => new SingularEventRequest());

		private static readonly FieldCodec<SingularDeviceIdentifier> _repeated_deviceIdentifiers_codec =
			FieldCodec.ForMessage(10u, SingularDeviceIdentifier.Parser);

		private UnknownFieldSet _unknownFields;

		public const int DeviceIdentifiersFieldNumber = 1;
		public const int SharedDataFieldNumber = 2;
		public const int EventNameFieldNumber = 3;

		private readonly RepeatedField<SingularDeviceIdentifier> deviceIdentifiers_ = new RepeatedField<SingularDeviceIdentifier>();
		private SingularSharedData sharedData_;
		private string eventName_ = "";

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public static MessageParser<SingularEventRequest> Parser => _parser;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public static MessageDescriptor Descriptor => BIReflection.Descriptor.MessageTypes[76];

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		MessageDescriptor IMessage.Descriptor => Descriptor;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public SingularEventRequest()
		{
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public SingularEventRequest(SingularEventRequest other) : this()
		{
			deviceIdentifiers_ = other.deviceIdentifiers_.Clone();
			sharedData_ = other.sharedData_?.Clone();
			eventName_ = other.eventName_;
			_unknownFields = UnknownFieldSet.Clone(other._unknownFields);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public SingularEventRequest Clone()
		{
			return new SingularEventRequest(this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public RepeatedField<SingularDeviceIdentifier> DeviceIdentifiers => deviceIdentifiers_;

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public SingularSharedData SharedData
		{
			get => sharedData_;
			set => sharedData_ = value;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public string EventName
		{
			get => eventName_;
			set => eventName_ = ProtoPreconditions.CheckNotNull(value, "value");
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public override bool Equals(object other)
		{
			return Equals(other as SingularEventRequest);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public bool Equals(SingularEventRequest other)
		{
			if (ReferenceEquals(other, null)) return false;
			if (ReferenceEquals(other, this)) return true;
			if (!deviceIdentifiers_.Equals(other.deviceIdentifiers_)) return false;
			if (!Equals(SharedData, other.SharedData)) return false;
			if (EventName != other.EventName) return false;
			return Equals(_unknownFields, other._unknownFields);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public override int GetHashCode()
		{
			int hash = 1;
			hash ^= deviceIdentifiers_.GetHashCode();
			if (sharedData_ != null) hash ^= SharedData.GetHashCode();
			if (EventName.Length != 0) hash ^= EventName.GetHashCode();
			if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
			return hash;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public override string ToString()
		{
			return JsonFormatter.ToDiagnosticString(this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public void WriteTo(CodedOutputStream output)
		{
			output.WriteRawMessage(this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		void IBufferMessage.InternalWriteTo(ref WriteContext output)
		{
			deviceIdentifiers_.WriteTo(ref output, _repeated_deviceIdentifiers_codec);
			if (sharedData_ != null)
			{
				output.WriteRawTag(18);
				output.WriteMessage(SharedData);
			}
			if (EventName.Length != 0)
			{
				output.WriteRawTag(26);
				output.WriteString(EventName);
			}
			if (_unknownFields != null)
			{
				_unknownFields.WriteTo(ref output);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public int CalculateSize()
		{
			int size = 0;
			size += deviceIdentifiers_.CalculateSize(_repeated_deviceIdentifiers_codec);
			if (sharedData_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(SharedData);
			if (EventName.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(EventName);
			if (_unknownFields != null) size += _unknownFields.CalculateSize();
			return size;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public void MergeFrom(SingularEventRequest other)
		{
			if (other == null) return;
			deviceIdentifiers_.Add((IEnumerable<SingularDeviceIdentifier>)other.deviceIdentifiers_);
			if (other.sharedData_ != null)
			{
				if (sharedData_ == null)
				{
					SharedData = new SingularSharedData();
				}
				SharedData.MergeFrom(other.SharedData);
			}
			if (other.EventName.Length != 0) EventName = other.EventName;
			_unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		public void MergeFrom(CodedInputStream input)
		{
			input.ReadRawMessage(this);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("protoc", null)]
		void IBufferMessage.InternalMergeFrom(ref ParseContext input)
		{
			uint tag;
			while ((tag = input.ReadTag()) != 0u)
			{
				if ((tag & 7u) == 4u)
				{
					return;
				}
				switch (tag)
				{
					case 10:
						deviceIdentifiers_.AddEntriesFrom(ref input, _repeated_deviceIdentifiers_codec);
						break;
					case 18:
						if (sharedData_ == null)
						{
							SharedData = new SingularSharedData();
						}
						input.ReadMessage(SharedData);
						break;
					case 26:
						EventName = input.ReadString();
						break;
					default:
						_unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
						break;
				}
			}
		}
	}
}
