/*
 * Wraps content and marks its approval state with style classes that a theme can match:
 * is-approved or is-pending, plus one behavior- class taken from UnauthorizedBehavior while the
 * content is not approved. The constructor and every change of IsApproved or UnauthorizedBehavior
 * run RefreshState, so the classes follow those two properties. RequiredApprover and
 * FallbackContent are stored as styled properties, but a change to them does not trigger a
 * refresh.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;

namespace SolleVo.UiKit.Avalonia.Controls
{
    /// <summary>
    /// Guard visual de aprovacao.
    /// Controla o estado visual pendente/aprovado, sem dependencias externas.
    /// </summary>
    public class PeldevioApprovalGuard : ContentControl
    {
        public static readonly StyledProperty<bool> IsApprovedProperty =
            AvaloniaProperty.Register<PeldevioApprovalGuard, bool>(nameof(IsApproved), false);

        public static readonly StyledProperty<string?> RequiredApproverProperty =
            AvaloniaProperty.Register<PeldevioApprovalGuard, string?>(nameof(RequiredApprover), null);

        public static readonly StyledProperty<object?> FallbackContentProperty =
            AvaloniaProperty.Register<PeldevioApprovalGuard, object?>(nameof(FallbackContent), null);

        /// <summary>
        /// Defaults to Hidden, so an unapproved guard carries behavior-hidden unless this property
        /// is set.
        /// </summary>
        public static readonly StyledProperty<PeldevioApprovalGuardBehavior> UnauthorizedBehaviorProperty =
            AvaloniaProperty.Register<PeldevioApprovalGuard, PeldevioApprovalGuardBehavior>(
                nameof(UnauthorizedBehavior),
                PeldevioApprovalGuardBehavior.Hidden);

        /// <summary>Indica se o documento esta aprovado.</summary>
        public bool IsApproved
        {
            get => GetValue(IsApprovedProperty);
            set => SetValue(IsApprovedProperty, value);
        }

        /// <summary>Nome do aprovador responsavel.</summary>
        public string? RequiredApprover
        {
            get => GetValue(RequiredApproverProperty);
            set => SetValue(RequiredApproverProperty, value);
        }

        /// <summary>Conteudo de fallback quando nao aprovado.</summary>
        public object? FallbackContent
        {
            get => GetValue(FallbackContentProperty);
            set => SetValue(FallbackContentProperty, value);
        }

        /// <summary>Comportamento quando nao aprovado.</summary>
        public PeldevioApprovalGuardBehavior UnauthorizedBehavior
        {
            get => GetValue(UnauthorizedBehaviorProperty);
            set => SetValue(UnauthorizedBehaviorProperty, value);
        }

        /// <summary>
        /// Runs RefreshState once, so a new guard starts with is-pending and behavior-hidden before
        /// any property is set, because IsApproved defaults to false.
        /// </summary>
        public PeldevioApprovalGuard()
        {
            RefreshState();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == IsApprovedProperty ||
                change.Property == UnauthorizedBehaviorProperty)
            {
                RefreshState();
            }
        }

        private void RefreshState()
        {
            // Classes.Set adds the class when the flag is true and removes it otherwise, so
            // exactly one of is-approved and is-pending is present.
            Classes.Set("is-approved", IsApproved);
            Classes.Set("is-pending", !IsApproved);

            // All four behavior classes are cleared first, so approving or switching behavior
            // never leaves a stale one. The new class is the enum name lowercased and is added
            // only while IsApproved is false; for example, Hidden gives behavior-hidden.
            Classes.Remove("behavior-hidden");
            Classes.Remove("behavior-disabled");
            Classes.Remove("behavior-readonly");
            Classes.Remove("behavior-placeholder");

            if (!IsApproved)
            {
                Classes.Add("behavior-" + UnauthorizedBehavior.ToString().ToLowerInvariant());
            }
        }
    }
}
