using System;
using System.Collections.Generic;
using System.Linq;

namespace ACadSharp.IO
{
	/// <summary>
	/// Immutable snapshot of the handle references decoded from a DWG object's common entity
	/// or common non-entity header.
	/// <para>
	/// Entity-family fields
	/// (<see cref="Layer"/>, <see cref="LineType"/>, ...) are populated only for entities;
	/// non-entity objects populate only <see cref="Owner"/>. Fields not present in a given
	/// object's format stay <see langword="null"/>.
	/// </para>
	/// </summary>
	public sealed class DwgDecodedReferences {
		/// <summary>Handle of the object this snapshot belongs to.</summary>
		public ulong Handle { get; }

		/// <summary>DXF type name of the object (may be null for unknown object kinds).</summary>
		public string ObjectType { get; }

		/// <summary>Common non-entity header owner handle (<see langword="null"/> for entities).</summary>
		public ulong? Owner { get; }

		/// <summary>Common entity header layer handle (<see langword="null"/> for non-entities).</summary>
		public ulong? Layer { get; }

		/// <summary>Common entity header line type handle (<see langword="null"/> for non-entities).</summary>
		public ulong? LineType { get; }

		/// <summary>Common entity header owning block header handle (<see langword="null"/> for non-entities).</summary>
		public ulong? BlockHeader { get; }

		/// <summary>True color handle (COLOR object), <see langword="null"/> if absent.</summary>
		public ulong? Color { get; }

		/// <summary>Raster image definition handle, <see langword="null"/> if absent.</summary>
		public ulong? ImageDefinition { get; }

		/// <summary>Raster image reactor handle, <see langword="null"/> if absent.</summary>
		public ulong? ImageReactor { get; }

		/// <summary>Seqend handle, <see langword="null"/> if absent.</summary>
		public ulong? Seqend { get; }

		/// <summary>Owned dependent handles, such as attribute children.</summary>
		public IReadOnlyList<ulong> Attributes { get; }

		/// <summary>Entity common-header handle-mode byte, <see langword="null"/> for non-entities.</summary>
		public byte? EntityMode { get; }

		/// <summary>LineType flags byte, <see langword="null"/> if absent.</summary>
		public byte? LineTypeFlags { get; }

		/// <summary>
		/// Internal, so only the reader builds these snapshots. Arguments are stored as given,
		/// without checks, and absent fields stay null.
		/// </summary>
		internal DwgDecodedReferences(
			ulong handle,
			string objectType,
			ulong? owner,
			ulong? layer,
			ulong? lineType,
			ulong? blockHeader,
			ulong? color,
			byte? entityMode,
			byte? lineTypeFlags,
			ulong? imageDefinition,
			ulong? imageReactor,
			ulong? seqend,
			IEnumerable<ulong> attributes) {
			Handle = handle;
			ObjectType = objectType;
			Owner = owner;
			Layer = layer;
			LineType = lineType;
			BlockHeader = blockHeader;
			Color = color;
			// The parameters take these two bytes before the image handles, unlike the property
			// order, so positional callers must follow the parameter list.
			EntityMode = entityMode;
			LineTypeFlags = lineTypeFlags;
			ImageDefinition = imageDefinition;
			ImageReactor = imageReactor;
			Seqend = seqend;
			// Attributes is copied into an array, so later changes to the source sequence do not
			// reach the snapshot. A null input stays null rather than becoming an empty list, so
			// readers must check for null.
			Attributes = attributes == null ? null : Array.AsReadOnly(attributes.ToArray());
		}
	}
}
