/*
 * Holds one level of the key tip stack: the visual that owns it, the elements searched for key
 * tips, and what to do when the level is left. The constructor records whichever element had focus
 * at that moment. AddSource then adds sources, each optionally paired with an action to run on
 * exit. When the scope is left, CallPopScopeActions either runs those actions or, if none were
 * given, returns focus to the recorded element.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
    partial class KeyTipService
    {
        private class ScopeData
        {
            /// <summary>
            /// A collection of scope sources to search for valid key tips.
            /// </summary>
            private List<InputElement>? scopeSources;

            /// <summary>
            /// Created only when the first non-null action arrives, so null and empty both mean no
            /// actions were registered.
            /// </summary>
            private List<Action>? popScopeActions;

            /// <summary>
            /// The focused element when entering key tip mode.
            /// </summary>
            private IInputElement? focusedElement = null;

            private Visual scopeOwnerObject;

            public ScopeData(Visual scopeOwnerObject)
            {
                this.scopeOwnerObject = scopeOwnerObject ?? throw new ArgumentNullException(nameof(scopeOwnerObject));
                // Null when the owner has no top level or nothing is focused; in that case the
                // fallback in CallPopScopeActions does nothing.
                this.FocusedElement = TopLevel.GetTopLevel(scopeOwnerObject)?.FocusManager?.GetFocusedElement();
            }

            public void AddSource(InputElement keyTipSourceElement, Action? popScopeAction)
            {
                if (keyTipSourceElement == null)
                    throw new ArgumentNullException(nameof(keyTipSourceElement));

                this.scopeSources ??= [];
                this.scopeSources.Add(keyTipSourceElement);

                if (popScopeAction != null)
                {
                    popScopeActions ??= [];
                    popScopeActions.Add(popScopeAction);
                }
            }

            public IInputElement? FocusedElement { get => this.focusedElement; private set => this.focusedElement = value; }

            /// <summary>
            /// Actions run in the order they were added; restoring focus happens only when no
            /// actions exist, not in addition to them.
            /// </summary>
            public void CallPopScopeActions()
            {
                if (this.popScopeActions != null && this.popScopeActions.Count > 0)
                {
                    foreach (var action in this.popScopeActions)
                        action();
                }
                else
                    FocusedElement?.Focus(NavigationMethod.Unspecified);
            }

            /// <summary>
            /// True if any source holds keyboard focus outside the main focus scope, or is a ribbon
            /// whose external Quick Access Toolbar host holds it; false when there are no sources.
            /// </summary>
            public bool FocusWhenExiting
                => this.GetKeyTipSources().Any(
                    (source) =>
                    {
                        if (source.IsKeyboardFocusWithin && !BarsFocusManager.IsInMainFocusScope(source))
                            return true;

                        if (source is Ribbon { ExternalQuickAccessToolBarHost: { IsKeyboardFocusWithin: true } })
                            return true;

                        return false;
                    });


            /// <summary>
            /// Yields sources in insertion order, and an empty sequence rather than null when
            /// AddSource was never called.
            /// </summary>
            public IEnumerable<InputElement> GetKeyTipSources()
            {
                if (this.scopeSources != null)
                    foreach (var source in this.scopeSources)
                        yield return source;
            }

            public Visual ScopeOwnerObject { get => this.scopeOwnerObject; private set => this.scopeOwnerObject = value; }

            public override string ToString()
            {
                return $"{this.GetType().Name}[ScopeOwnerObject='{this.ScopeOwnerObject}']";
            }
        }
    }
}
