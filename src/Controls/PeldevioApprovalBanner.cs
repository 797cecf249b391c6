/*
 * Drives a templated Avalonia banner that shows an approval request's status, a "who and when"
 * metadata line, an optional comment box and approve, reject and details actions. Each template
 * application and each change to one of the visual styled properties goes through RefreshState.
 * RefreshState toggles style classes on the banner and pushes text and visibility into the named
 * parts that OnApplyTemplate looked up. Every part is optional: a template that lacks one simply
 * has that step skipped. Button clicks raise the matching event and then run the bound command,
 * and typing in the comment box writes back into Comment, which triggers another refresh.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Most of the public surface is styled properties, so values can come from bindings or styles.
/// Only the private RefreshState turns them into visible state, and only once a template has
/// supplied the parts.
/// </summary>
public class PeldevioApprovalBanner : ContentControl
{
    /// <summary>
    /// Pending is the default status, and ShowActions and ShowCommentBox default to true with the
    /// Standard variant. A freshly created banner therefore shows the comment box and the approve
    /// and reject buttons with no extra setup.
    /// </summary>
    public static readonly StyledProperty<PeldevioApprovalStatus> StatusProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, PeldevioApprovalStatus>(nameof(Status), PeldevioApprovalStatus.Pending);

    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(Title));

    public static readonly StyledProperty<string?> DescriptionProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(Description));

    public static readonly StyledProperty<string?> ContextTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(ContextText));

    public static readonly StyledProperty<string?> RequestedByTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(RequestedByText));

    public static readonly StyledProperty<string?> RequestedByRoleTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(RequestedByRoleText));

    public static readonly StyledProperty<string?> RequestedAtTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(RequestedAtText));

    public static readonly StyledProperty<string?> ApprovedByTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(ApprovedByText));

    public static readonly StyledProperty<string?> ApprovedByRoleTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(ApprovedByRoleText));

    public static readonly StyledProperty<string?> ApprovedAtTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(ApprovedAtText));

    public static readonly StyledProperty<string?> RejectedByTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(RejectedByText));

    public static readonly StyledProperty<string?> RejectedByRoleTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(RejectedByRoleText));

    public static readonly StyledProperty<string?> RejectedAtTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(RejectedAtText));

    public static readonly StyledProperty<string?> ObservedByTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(ObservedByText));

    public static readonly StyledProperty<string?> ObservedByRoleTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(ObservedByRoleText));

    public static readonly StyledProperty<string?> ObservedAtTextProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(ObservedAtText));

    public static readonly StyledProperty<string?> CommentProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(Comment));

    /// <summary>
    /// This value goes to the comment field's Label on every refresh. Setting it to null passes
    /// null through instead of restoring this default.
    /// </summary>
    public static readonly StyledProperty<string?> CommentLabelProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(CommentLabel), "Comentario");

    /// <summary>
    /// When this is null, RefreshState picks one of two built-in Spanish placeholders depending on
    /// IsCommentRequired. Any non-null value replaces both of them.
    /// </summary>
    public static readonly StyledProperty<string?> CommentPlaceholderProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, string?>(nameof(CommentPlaceholder));

    /// <summary>
    /// In the shown code this only sets the is-comment-required class, the field's IsRequired flag
    /// and the placeholder choice. Nothing here stops approve or reject when the comment is blank.
    /// </summary>
    public static readonly StyledProperty<bool> IsCommentRequiredProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, bool>(nameof(IsCommentRequired));

    /// <summary>
    /// This only has an effect while the status is Pending and the variant is not Compact; in every
    /// other case the comment section is hidden anyway.
    /// </summary>
    public static readonly StyledProperty<bool> ShowCommentBoxProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, bool>(nameof(ShowCommentBox), true);

    /// <summary>
    /// This hides only the approve and reject buttons; both details buttons ignore it.
    /// </summary>
    public static readonly StyledProperty<bool> ShowActionsProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, bool>(nameof(ShowActions), true);

    /// <summary>
    /// One flag governs two places: the details button beside the pending input section and the
    /// actions panel shown after resolution.
    /// </summary>
    public static readonly StyledProperty<bool> ShowDetailsActionProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, bool>(nameof(ShowDetailsAction), true);

    /// <summary>
    /// Compact hides the comment and input sections even while pending. Detailed and Inline differ
    /// from Standard here only by their style class.
    /// </summary>
    public static readonly StyledProperty<PeldevioApprovalBannerVariant> VariantProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, PeldevioApprovalBannerVariant>(
            nameof(Variant),
            PeldevioApprovalBannerVariant.Standard);

    /// <summary>
    /// The three commands are always executed with a null parameter, right after the matching
    /// Clicked event has been raised.
    /// </summary>
    public static readonly StyledProperty<ICommand?> ApproveCommandProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, ICommand?>(nameof(ApproveCommand));

    public static readonly StyledProperty<ICommand?> RejectCommandProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, ICommand?>(nameof(RejectCommand));

    public static readonly StyledProperty<ICommand?> DetailsCommandProperty =
        AvaloniaProperty.Register<PeldevioApprovalBanner, ICommand?>(nameof(DetailsCommand));

    public PeldevioApprovalStatus Status
    {
        get => GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Description
    {
        get => GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public string? ContextText
    {
        get => GetValue(ContextTextProperty);
        set => SetValue(ContextTextProperty, value);
    }

    public string? RequestedByText
    {
        get => GetValue(RequestedByTextProperty);
        set => SetValue(RequestedByTextProperty, value);
    }

    public string? RequestedByRoleText
    {
        get => GetValue(RequestedByRoleTextProperty);
        set => SetValue(RequestedByRoleTextProperty, value);
    }

    public string? RequestedAtText
    {
        get => GetValue(RequestedAtTextProperty);
        set => SetValue(RequestedAtTextProperty, value);
    }

    public string? ApprovedByText
    {
        get => GetValue(ApprovedByTextProperty);
        set => SetValue(ApprovedByTextProperty, value);
    }

    public string? ApprovedByRoleText
    {
        get => GetValue(ApprovedByRoleTextProperty);
        set => SetValue(ApprovedByRoleTextProperty, value);
    }

    public string? ApprovedAtText
    {
        get => GetValue(ApprovedAtTextProperty);
        set => SetValue(ApprovedAtTextProperty, value);
    }

    public string? RejectedByText
    {
        get => GetValue(RejectedByTextProperty);
        set => SetValue(RejectedByTextProperty, value);
    }

    public string? RejectedByRoleText
    {
        get => GetValue(RejectedByRoleTextProperty);
        set => SetValue(RejectedByRoleTextProperty, value);
    }

    public string? RejectedAtText
    {
        get => GetValue(RejectedAtTextProperty);
        set => SetValue(RejectedAtTextProperty, value);
    }

    public string? ObservedByText
    {
        get => GetValue(ObservedByTextProperty);
        set => SetValue(ObservedByTextProperty, value);
    }

    public string? ObservedByRoleText
    {
        get => GetValue(ObservedByRoleTextProperty);
        set => SetValue(ObservedByRoleTextProperty, value);
    }

    public string? ObservedAtText
    {
        get => GetValue(ObservedAtTextProperty);
        set => SetValue(ObservedAtTextProperty, value);
    }

    /// <summary>
    /// This is kept in step with the comment TextBox in both directions: typing sets it through
    /// OnCommentTextChanged, and setting it rewrites the TextBox text in RefreshState.
    /// </summary>
    public string? Comment
    {
        get => GetValue(CommentProperty);
        set => SetValue(CommentProperty, value);
    }

    public string? CommentLabel
    {
        get => GetValue(CommentLabelProperty);
        set => SetValue(CommentLabelProperty, value);
    }

    public string? CommentPlaceholder
    {
        get => GetValue(CommentPlaceholderProperty);
        set => SetValue(CommentPlaceholderProperty, value);
    }

    public bool IsCommentRequired
    {
        get => GetValue(IsCommentRequiredProperty);
        set => SetValue(IsCommentRequiredProperty, value);
    }

    public bool ShowCommentBox
    {
        get => GetValue(ShowCommentBoxProperty);
        set => SetValue(ShowCommentBoxProperty, value);
    }

    public bool ShowActions
    {
        get => GetValue(ShowActionsProperty);
        set => SetValue(ShowActionsProperty, value);
    }

    public bool ShowDetailsAction
    {
        get => GetValue(ShowDetailsActionProperty);
        set => SetValue(ShowDetailsActionProperty, value);
    }

    public PeldevioApprovalBannerVariant Variant
    {
        get => GetValue(VariantProperty);
        set => SetValue(VariantProperty, value);
    }

    public ICommand? ApproveCommand
    {
        get => GetValue(ApproveCommandProperty);
        set => SetValue(ApproveCommandProperty, value);
    }

    public ICommand? RejectCommand
    {
        get => GetValue(RejectCommandProperty);
        set => SetValue(RejectCommandProperty, value);
    }

    public ICommand? DetailsCommand
    {
        get => GetValue(DetailsCommandProperty);
        set => SetValue(DetailsCommandProperty, value);
    }

    /// <summary>
    /// These are raised with the button's own RoutedEventArgs but with the banner as sender, so
    /// handlers cannot tell which details button was pressed.
    /// </summary>
    public event EventHandler<RoutedEventArgs>? ApproveClicked;
    public event EventHandler<RoutedEventArgs>? RejectClicked;
    public event EventHandler<RoutedEventArgs>? DetailsClicked;

    /// <summary>
    /// Each of these is null until a template is applied, and stays null if the template has no
    /// part with the matching PART_ name.
    /// </summary>
    private TextBlock? _iconText;
    private TextBlock? _titleText;
    private TextBlock? _statusBadge;
    private TextBox? _commentInput;
    private PeldevioField? _commentField;
    private TextBlock? _metadataText;
    private Button? _approveButton;
    private Button? _rejectButton;
    private Button? _detailsButton;
    private Button? _resolvedDetailsButton;
    private StackPanel? _commentSection;
    private StackPanel? _inputSection;
    private StackPanel? _resolvedCommentSection;
    private StackPanel? _resolvedActions;
    private TextBlock? _commentLabelResolved;
    private TextBlock? _resolvedCommentText;

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // This must run before the fields are reassigned. The fields still point at the previous
        // template's parts, so detaching now stops those parts from calling back into this banner
        // once the template is replaced.
        UnwireButtons();

        _iconText = e.NameScope.Find<TextBlock>("PART_IconText");
        _titleText = e.NameScope.Find<TextBlock>("PART_TitleText");
        _statusBadge = e.NameScope.Find<TextBlock>("PART_StatusBadge");
        _commentInput = e.NameScope.Find<TextBox>("PART_CommentInput");
        _commentField = e.NameScope.Find<PeldevioField>("PART_CommentField");
        _metadataText = e.NameScope.Find<TextBlock>("PART_MetadataText");
        _commentLabelResolved = e.NameScope.Find<TextBlock>("PART_CommentLabelResolved");
        _approveButton = e.NameScope.Find<Button>("PART_ApproveButton");
        _rejectButton = e.NameScope.Find<Button>("PART_RejectButton");
        _detailsButton = e.NameScope.Find<Button>("PART_DetailsButton");
        _resolvedDetailsButton = e.NameScope.Find<Button>("PART_ResolvedDetailsButton");
        _commentSection = e.NameScope.Find<StackPanel>("PART_CommentSection");
        _inputSection = e.NameScope.Find<StackPanel>("PART_InputSection");
        _resolvedCommentSection = e.NameScope.Find<StackPanel>("PART_ResolvedCommentSection");
        _resolvedActions = e.NameScope.Find<StackPanel>("PART_ResolvedActions");
        _commentLabelResolved = e.NameScope.Find<TextBlock>("PART_CommentLabelResolved");
        _resolvedCommentText = e.NameScope.Find<TextBlock>("PART_ResolvedCommentText");

        // OnPropertyChanged only fires on changes, so values set before the template arrived must
        // be pushed into the new parts here explicitly.
        WireButtons();
        RefreshState();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // The command properties are left out because CanExecute is checked at click time and no
        // part shows them. Changes to those three properties therefore cause no refresh.
        if (change.Property == StatusProperty ||
            change.Property == TitleProperty ||
            change.Property == DescriptionProperty ||
            change.Property == ContextTextProperty ||
            change.Property == RequestedByTextProperty ||
            change.Property == RequestedByRoleTextProperty ||
            change.Property == RequestedAtTextProperty ||
            change.Property == ApprovedByTextProperty ||
            change.Property == ApprovedByRoleTextProperty ||
            change.Property == ApprovedAtTextProperty ||
            change.Property == RejectedByTextProperty ||
            change.Property == RejectedByRoleTextProperty ||
            change.Property == RejectedAtTextProperty ||
            change.Property == ObservedByTextProperty ||
            change.Property == ObservedByRoleTextProperty ||
            change.Property == ObservedAtTextProperty ||
            change.Property == CommentProperty ||
            change.Property == CommentLabelProperty ||
            change.Property == CommentPlaceholderProperty ||
            change.Property == IsCommentRequiredProperty ||
            change.Property == ShowCommentBoxProperty ||
            change.Property == ShowActionsProperty ||
            change.Property == ShowDetailsActionProperty ||
            change.Property == VariantProperty)
        {
            RefreshState();
        }
    }

    /// <summary>
    /// Both details buttons share one handler. Pairing every += here with a -= in UnwireButtons
    /// keeps each part at one subscription across template reapplications.
    /// </summary>
    private void WireButtons()
    {
        if (_approveButton is not null)
        {
            _approveButton.Click += OnApproveClick;
        }

        if (_rejectButton is not null)
        {
            _rejectButton.Click += OnRejectClick;
        }

        if (_detailsButton is not null)
        {
            _detailsButton.Click += OnDetailsClick;
        }

        if (_resolvedDetailsButton is not null)
        {
            _resolvedDetailsButton.Click += OnDetailsClick;
        }

        if (_commentInput is not null)
        {
            _commentInput.TextChanged += OnCommentTextChanged;
        }
    }

    /// <summary>
    /// On the first template application every field is still null, so this does nothing.
    /// </summary>
    private void UnwireButtons()
    {
        if (_approveButton is not null)
        {
            _approveButton.Click -= OnApproveClick;
        }

        if (_rejectButton is not null)
        {
            _rejectButton.Click -= OnRejectClick;
        }

        if (_detailsButton is not null)
        {
            _detailsButton.Click -= OnDetailsClick;
        }

        if (_resolvedDetailsButton is not null)
        {
            _resolvedDetailsButton.Click -= OnDetailsClick;
        }

        if (_commentInput is not null)
        {
            _commentInput.TextChanged -= OnCommentTextChanged;
        }
    }

    private void RefreshState()
    {
        var isPending = Status == PeldevioApprovalStatus.Pending;
        // Draft, Cancelled, Expired and Locked count as neither pending nor resolved. For them
        // only the classes, icon, badge and title change, and every comment section, action and
        // the metadata line stay hidden.
        var isResolved = Status is PeldevioApprovalStatus.Approved or PeldevioApprovalStatus.Rejected or PeldevioApprovalStatus.Observed;
        var isCompact = Variant == PeldevioApprovalBannerVariant.Compact;

        // Each refresh sets the class matching the current status and clears the other seven, so
        // styles can rely on exactly one status class being present.
        Classes.Set("status-draft", Status == PeldevioApprovalStatus.Draft);
        Classes.Set("status-pending", isPending);
        Classes.Set("status-approved", Status == PeldevioApprovalStatus.Approved);
        Classes.Set("status-rejected", Status == PeldevioApprovalStatus.Rejected);
        Classes.Set("status-observed", Status == PeldevioApprovalStatus.Observed);
        Classes.Set("status-cancelled", Status == PeldevioApprovalStatus.Cancelled);
        Classes.Set("status-expired", Status == PeldevioApprovalStatus.Expired);
        Classes.Set("status-locked", Status == PeldevioApprovalStatus.Locked);

        // A whitespace-only value counts as missing, both for these classes and for the title's
        // visibility below.
        Classes.Set("has-title", !string.IsNullOrWhiteSpace(Title));
        Classes.Set("has-description", !string.IsNullOrWhiteSpace(Description));
        Classes.Set("has-context", !string.IsNullOrWhiteSpace(ContextText));
        Classes.Set("is-comment-required", IsCommentRequired);

        Classes.Set("variant-compact", isCompact);
        Classes.Set("variant-standard", Variant == PeldevioApprovalBannerVariant.Standard);
        Classes.Set("variant-detailed", Variant == PeldevioApprovalBannerVariant.Detailed);
        Classes.Set("variant-inline", Variant == PeldevioApprovalBannerVariant.Inline);

        SetIconForStatus();
        SetStatusBadgeText();

        if (_iconText is not null)
        {
            _iconText.FontFamily = FluentIconGlyphs.FontFamily;
        }

        if (_titleText is not null)
        {
            // The text is assigned even when blank, so clearing Title empties the part as well as
            // hiding it.
            _titleText.Text = Title;
            _titleText.IsVisible = !string.IsNullOrWhiteSpace(Title);
        }

        var metadataLine = GetMetadataText();
        if (_metadataText is not null)
        {
            _metadataText.Text = metadataLine;
            _metadataText.IsVisible = !string.IsNullOrWhiteSpace(metadataLine);
        }

        // For example, with Pending, ShowCommentBox true and Standard the section shows; switching
        // only Variant to Compact hides it.
        var showCommentSection = isPending && ShowCommentBox && !isCompact;
        if (_commentSection is not null)
        {
            _commentSection.IsVisible = showCommentSection;
        }

        if (_commentField is not null)
        {
            _commentField.Label = CommentLabel;
            _commentField.IsRequired = IsCommentRequired;
        }

        if (_commentInput is not null)
        {
            // Setting Text raises the TextBox's TextChanged, which writes this same value straight
            // back into Comment through OnCommentTextChanged.
            _commentInput.Text = Comment;
            // For example, with IsCommentRequired true and CommentPlaceholder null, the box shows
            // "Ingrese comentario obligatorio...". With IsCommentRequired false it shows the
            // optional wording instead.
            _commentInput.PlaceholderText = IsCommentRequired
                ? (CommentPlaceholder ?? "Ingrese comentario obligatorio...")
                : (CommentPlaceholder ?? "Ingrese comentario (opcional)...");
        }

        var showInputSection = isPending && !isCompact;
        if (_inputSection is not null)
        {
            _inputSection.IsVisible = showInputSection;
        }

        if (_approveButton is not null)
        {
            _approveButton.IsVisible = isPending && ShowActions;
        }

        if (_rejectButton is not null)
        {
            _rejectButton.IsVisible = isPending && ShowActions;
        }

        if (_detailsButton is not null)
        {
            // This follows the input section rather than ShowActions. A pending banner with
            // ShowActions false still shows details, while a pending Compact banner hides it.
            _detailsButton.IsVisible = ShowDetailsAction && showInputSection;
        }

        // Comment is shown read-only only after an Approved, Rejected or Observed outcome and only
        // when it has visible text. An Approved banner whose Comment is all spaces keeps this
        // section hidden.
        var showResolvedSection = isResolved && !string.IsNullOrWhiteSpace(Comment);
        if (_resolvedCommentSection is not null)
        {
            _resolvedCommentSection.IsVisible = showResolvedSection;
        }

        if (_commentLabelResolved is not null)
        {
            // The label is updated even when the section is hidden. Rejected reads "Motivo:", and
            // every other status, including Approved and Observed, reads "Comentario:".
            _commentLabelResolved.Text = Status == PeldevioApprovalStatus.Rejected ? "Motivo:" : "Comentario:";
        }

        if (_resolvedCommentText is not null)
        {
            _resolvedCommentText.Text = Comment;
        }

        // The panel and its button share one flag. This hides the resolved details button even in
        // a template that places it outside that panel.
        var showResolvedActions = isResolved && ShowDetailsAction;
        if (_resolvedActions is not null)
        {
            _resolvedActions.IsVisible = showResolvedActions;
        }

        if (_resolvedDetailsButton is not null)
        {
            _resolvedDetailsButton.IsVisible = showResolvedActions;
        }
    }

    private void SetIconForStatus()
    {
        // Unlisted enum values fall back to the Pending icon, matching the badge fallback below.
        var iconSlug = Status switch
        {
            PeldevioApprovalStatus.Draft => "edit",
            PeldevioApprovalStatus.Pending => "clock",
            PeldevioApprovalStatus.Approved => "checkmarkcircle",
            PeldevioApprovalStatus.Rejected => "dismisscircle",
            PeldevioApprovalStatus.Observed => "warning",
            PeldevioApprovalStatus.Cancelled => "dismiss",
            PeldevioApprovalStatus.Expired => "history",
            PeldevioApprovalStatus.Locked => "lockclosed",
            _ => "clock"
        };

        // If the slug does not resolve, the previous glyph is left in place rather than cleared,
        // so the icon can lag behind the status.
        if (_iconText is not null && FluentIconGlyphs.TryResolve(iconSlug, out var glyph))
        {
            _iconText.Text = glyph;
        }
    }

    private void SetStatusBadgeText()
    {
        if (_statusBadge is null)
            return;

        // Unlisted enum values show "Pendiente", the same as Pending.
        _statusBadge.Text = Status switch
        {
            PeldevioApprovalStatus.Draft => "Borrador",
            PeldevioApprovalStatus.Pending => "Pendiente",
            PeldevioApprovalStatus.Approved => "Aprobado",
            PeldevioApprovalStatus.Rejected => "Rechazado",
            PeldevioApprovalStatus.Observed => "Observado",
            PeldevioApprovalStatus.Cancelled => "Anulado",
            PeldevioApprovalStatus.Expired => "Vencido",
            PeldevioApprovalStatus.Locked => "Bloqueado",
            _ => "Pendiente"
        };
    }

    private string? GetMetadataText()
    {
        // Only the four statuses with an actor produce a line, each reading its own name, role and
        // time trio. Every other status returns null, which hides the metadata part.
        return Status switch
        {
            PeldevioApprovalStatus.Pending => BuildMetadataLine("Solicitado por", RequestedByText, RequestedByRoleText, RequestedAtText),
            PeldevioApprovalStatus.Approved => BuildMetadataLine("Aprobado por", ApprovedByText, ApprovedByRoleText, ApprovedAtText),
            PeldevioApprovalStatus.Rejected => BuildMetadataLine("Rechazado por", RejectedByText, RejectedByRoleText, RejectedAtText),
            PeldevioApprovalStatus.Observed => BuildMetadataLine("Observado por", ObservedByText, ObservedByRoleText, ObservedAtText),
            _ => null
        };
    }

    /// <summary>
    /// The name is required; role and time are optional and are joined with " · ". For example,
    /// name N, role R and time T give "Aprobado por N · R · T", and with a blank role the result is
    /// "Aprobado por N · T".
    /// </summary>
    private static string? BuildMetadataLine(string prefix, string? name, string? role, string? time)
    {
        // Without a name, role and time are discarded too and the line stays hidden.
        if (string.IsNullOrWhiteSpace(name))
            return null;

        var parts = new List<string> { $"{prefix} {name}" };

        if (!string.IsNullOrWhiteSpace(role))
            parts.Add(role);

        if (!string.IsNullOrWhiteSpace(time))
            parts.Add(time);

        return string.Join(" · ", parts);
    }

    private void OnCommentTextChanged(object? sender, TextChangedEventArgs e)
    {
        // The sender is ignored and the stored part is read, so this assumes the subscription is
        // on _commentInput.
        Comment = _commentInput?.Text;
    }

    private void OnApproveClick(object? sender, RoutedEventArgs e)
    {
        // The event is raised before CanExecute is queried, so a handler that changes the
        // command's state affects whether the command runs on this same click.
        ApproveClicked?.Invoke(this, e);
        // The comparison with true covers both a null command and a command that reports it cannot
        // run.
        if (ApproveCommand?.CanExecute(null) == true)
        {
            ApproveCommand.Execute(null);
        }
    }

    private void OnRejectClick(object? sender, RoutedEventArgs e)
    {
        // This follows the same order as the approve handler: the event is raised first, then the
        // command runs only if CanExecute(null) returns true.
        RejectClicked?.Invoke(this, e);
        if (RejectCommand?.CanExecute(null) == true)
        {
            RejectCommand.Execute(null);
        }
    }

    private void OnDetailsClick(object? sender, RoutedEventArgs e)
    {
        // Both the pending and the resolved details buttons land here, so DetailsCommand runs the
        // same way from either state.
        DetailsClicked?.Invoke(this, e);
        if (DetailsCommand?.CanExecute(null) == true)
        {
            DetailsCommand.Execute(null);
        }
    }
}
