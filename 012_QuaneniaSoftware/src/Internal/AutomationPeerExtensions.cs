using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides extension methods for the Avalonia AutomationPeer object.
	/// </summary>
	internal static class AutomationPeerExtensions
	{
		/// <summary>
		/// Finds an ancestor by type.
		/// </summary>
		/// <typeparam name="T">The type of ancestor to find.</typeparam>
		/// <param name="peer">The peer that is being searched.</param>
		/// <param name="checkPeer">if set to <c>true</c> and checks the peer if valid before performing the ancestry check.</param>
		/// <returns>
		/// The ancestor object if found; otherwise, <c>null</c>.
		/// </returns>
		public static T? GetParent<T>(this AutomationPeer? peer, bool checkPeer = false)
			where T : class
		{
			// checkPeer includes the peer itself in the search; otherwise the search starts at its
			// parent. A null peer yields null rather than throwing.
			if (peer is not null)
				for (var element = checkPeer ? peer : peer.GetParent(); element is not null; element = element.GetParent())
					if (element is T result)
						return result;

			return null;
		}

		/// <summary>
		/// Finds an ancestor control by type.
		/// </summary>
		/// <typeparam name="T">The type of ancestor to find.</typeparam>
		/// <param name="peer">The peer that is being searched.</param>
		/// <param name="checkPeer">if set to <c>true</c> and checks the owner of the peer if valid before performing the ancestry check.</param>
		/// <returns>
		/// The ancestor object if found; otherwise, <c>null</c>.
		/// </returns>
		public static T? GetParentInOwner<T>(this AutomationPeer? peer, bool checkPeer = false)
			where T : class
		{
			if (peer is not null)
			{
				// Matches against the peers' owner controls, not the peers, and includes raw
				// peers. Peers that are not control peers are skipped.
				var self = checkPeer ? new[] { peer } : Array.Empty<AutomationPeer>();
				return self.Concat(peer.GetAncestors(false))
					.OfType<ControlAutomationPeer>()
					.Select(p => p.Owner)
					.OfType<T>()
					.FirstOrDefault();
			}

			return null;
		}

		/// <summary>
		/// Finds a descendant by type.
		/// </summary>
		/// <typeparam name="T">The type of descendant to find.</typeparam>
		/// <param name="peer">The peer that is being searched.</param>
		/// <param name="checkPeer">if set to <c>true</c> and checks the peer if its owner matches the type T before performing the descendant check.</param>
		/// <returns>
		/// The descendant object if found; otherwise, <c>null</c>.
		/// </returns>
		public static T? GetChild<T>(this AutomationPeer? peer, bool checkPeer = false)
			where T : class
		{
			if (peer is not null)
			{
				// This self-check tests the peer itself against T, not its owner.
				if (checkPeer && peer is T result)
					return result;

				// Raw peers are included. Matching is breadth-first: all direct children are
				// checked before any grandchildren.
				return peer.GetDescendants(false)
					.OfType<T>()
					.FirstOrDefault();
			}

			return null;
		}

		/// <summary>
		/// Finds a descendant control by type.
		/// </summary>
		/// <typeparam name="T">The type of descendant to find.</typeparam>
		/// <param name="peer">The peer that is being searched.</param>
		/// <param name="checkPeer">if set to <c>true</c> and the owner of the peer if valid before performing the descendant check.</param>
		/// <returns>
		/// The descendant object if found; otherwise, <c>null</c>.
		/// </returns>
		public static T? GetChildInOwner<T>(this AutomationPeer? peer, bool checkPeer = false)
			where T : class
		{
			if (peer is not null)
			{
				// This overload matches against owner controls in the same breadth-first order.
				var self = checkPeer ? new[] { peer } : Array.Empty<AutomationPeer>();
				return self.Concat(peer.GetDescendants(false))
					.OfType<ControlAutomationPeer>()
					.Select(p => p.Owner)
					.OfType<T>()
					.FirstOrDefault();
			}

			return null;
		}

		/// <summary>
		/// Finds the ancestors of the peer.
		/// </summary>
		/// <param name="peer">The peer that is being searched.</param>
		/// <param name="ignoreRaw">if set to <c>true</c> then ignore any raw peers.</param>
		/// <returns>The collection of ancestors.</returns>
		public static IEnumerable<AutomationPeer> GetAncestors(this AutomationPeer? peer, bool ignoreRaw = true)
		{
			// Throws for a null peer. Because this is an iterator, the throw is deferred until
			// enumeration starts.
			ArgumentNullException.ThrowIfNull(peer, nameof(peer));

			for (var element = peer.GetParent(); element is not null; element = element.GetParent())
			{
				// Raw peers are skipped but still walked through, so their ancestors are still
				// returned.
				if (ignoreRaw && element.IsRaw())
					continue;

				yield return element;
			}
		}

		/// <summary>
		/// Finds the descendants of the peer.
		/// </summary>
		/// <param name="peer">The peer that is being searched.</param>
		/// <param name="ignoreRaw">if set to <c>true</c> then ignore any raw peers.</param>
		/// <returns>The collection of descendants.</returns>
		public static IEnumerable<AutomationPeer> GetDescendants(this AutomationPeer? peer, bool ignoreRaw = true)
		{
			ArgumentNullException.ThrowIfNull(peer, nameof(peer));

			// Children are copied into an array once so both passes see the same set; a null child
			// list is treated as empty.
			var children = peer.GetChildren()?.ToArray() ?? [];
			foreach (var element in children)
			{
				if (ignoreRaw && element.IsRaw())
					continue;

				yield return element;
			}

			// Recursion descends into raw children too, so non-raw peers under a raw child are
			// still yielded.
			foreach (var element in children)
				foreach (var descendant in element.GetDescendants(ignoreRaw))
					yield return descendant;
		}

		/// <summary>
		/// Gets the nearest ancestor of the peer.
		/// </summary>
		/// <param name="peer">The peer that is being searched.</param>
		/// <param name="ignoreRaw">if set to <c>true</c> then ignore any raw peers.</param>
		/// <returns>The ancestor if it exists; otherwise, <c>null</c>.</returns>
		public static AutomationPeer? GetFirstAncestor(this AutomationPeer? peer, bool ignoreRaw = true)
			=> peer?.GetAncestors(ignoreRaw).FirstOrDefault();

		/// <summary>
		/// Determines whether the peer is raw.
		/// </summary>
		/// <param name="peer">The peer to check for rawness.</param>
		/// <returns>
		/// true if the peer represents a raw automation peer; otherwise, false.
		/// </returns>
		public static bool IsRaw(this AutomationPeer peer)
			=> !peer.IsContentElement() &&
				!peer.IsControlElement();
	}
}
