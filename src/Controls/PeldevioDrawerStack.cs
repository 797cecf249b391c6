/*
 * Keeps a stack of drawers as panel children, with the last entry active. OpenAsync turns a
 * request into an item and a drawer, adds both, and returns a task that completes when the item
 * leaves the stack. Closing goes through Close, which checks CanClose and asks for confirmation of
 * unsaved changes, then removes related drawers according to CloseBehavior before the target
 * itself. Remove completes the item's task, recomputes the active entry and focuses the new top. A
 * drawer leaves Children only once its Closed event fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>Shows each open <see cref="PeldevioDrawerStackItem"/> as a <see cref="PeldevioDrawer"/>, the last one active.</summary>
public class PeldevioDrawerStack : Panel
{
    public static readonly StyledProperty<PeldevioDrawerCloseBehavior> CloseBehaviorProperty =
        AvaloniaProperty.Register<PeldevioDrawerStack, PeldevioDrawerCloseBehavior>(nameof(CloseBehavior));

    /// <summary>
    /// Item and drawer pairs in open order; this list, not Children, decides what is open and which
    /// entry is active.
    /// </summary>
    private readonly List<(PeldevioDrawerStackItem Item, PeldevioDrawer Drawer)> _entries = new();

    public PeldevioDrawerCloseBehavior CloseBehavior
    {
        get => GetValue(CloseBehaviorProperty);
        set => SetValue(CloseBehaviorProperty, value);
    }

    /// <summary>Raised before a drawer with unsaved changes closes; leave Cancel set to keep it open.</summary>
    public event EventHandler<PeldevioDrawerCloseConfirmationEventArgs>? CloseConfirmationRequested;

    /// <summary>
    /// Builds a new list on each read, so callers may keep enumerating it while entries are
    /// removed.
    /// </summary>
    public IReadOnlyList<PeldevioDrawerStackItem> Items => _entries.Select(e => e.Item).ToList();

    public PeldevioDrawerStackItem? ActiveItem => _entries.Count > 0 ? _entries[^1].Item : null;

    public Task<PeldevioDrawerResult> OpenAsync(PeldevioDrawerRequest request)
    {
        var item = PeldevioDrawerStackItem.FromRequest(request);
        // Width is clamped into [MinWidth, max(MinWidth, MaxWidth)], so a MaxWidth below MinWidth
        // cannot make Clamp throw; e.g. Width 900, Min 400, Max 300 gives Clamp(900, 400, 400) =
        // 400. The dismiss options all follow CanClose.
        var drawer = new PeldevioDrawer
        {
            Title = item.Title,
            Subtitle = item.Subtitle,
            Content = item.Content,
            FooterContent = item.FooterContent,
            Width = Math.Clamp(item.Width, item.MinWidth, Math.Max(item.MinWidth, item.MaxWidth)),
            ShowDismiss = item.CanClose,
            CloseOnClickOutside = item.CanClose,
            CloseOnEscape = item.CanClose,
            ShowSizeToggle = item.ShowSizeToggle,
            ShowModeToggle = item.ShowModeToggle,
            ShowInlineBackdrop = item.ShowInlineBackdrop
        };
        drawer.Classes.Add("drawer-stack-item");
        drawer.PropertyChanged += (_, e) =>
        {
            // When the drawer closes itself while still in the stack, the close is routed through
            // Close with confirmation, and a refusal sets IsOpen back to true; closes started by
            // Remove drop the entry first, so IndexOf is -1 here and nothing happens.
            if (e.Property == PeldevioOverlayBase.IsOpenProperty && !drawer.IsOpen && IndexOf(item) >= 0 &&
                !Close(item, PeldevioDrawerResult.Canceled(item.DrawerId), confirm: true))
            {
                drawer.IsOpen = true;
            }
        };
        // The drawer stays a child until its Closed event fires, not merely when IsOpen turns
        // false.
        drawer.Closed += (_, _) => Children.Remove(drawer);

        _entries.Add((item, drawer));
        Children.Add(drawer);
        drawer.IsOpen = true;
        RefreshActive();
        return item.Completion;
    }

    public async Task<TResult> OpenAsync<TResult>(PeldevioDrawerRequest request)
    {
        var result = await OpenAsync(request);
        // A result of another type, or a null result, yields default(TResult).
        return result.Result is TResult value ? value : default!;
    }

    public Task<bool> CloseActiveAsync()
    {
        var active = ActiveItem;
        // The result is false when no drawer is open, when CanClose is false, or when the
        // confirmation handler cancels.
        return Task.FromResult(active is not null && Close(active, PeldevioDrawerResult.Canceled(active.DrawerId), confirm: true));
    }

    public Task<bool> CloseWithResultAsync(object? result)
    {
        var active = ActiveItem;
        // Skips both the CanClose check and the confirmation, completing the active item with the
        // given result.
        return Task.FromResult(active is not null && Close(active, PeldevioDrawerResult.FromResult(result, active.DrawerId), confirm: false));
    }

    public Task CloseChildrenOfAsync(string drawerId)
    {
        foreach (var child in ChildrenOf(drawerId))
        {
            // Descendants are removed directly, newest first, without confirmation, and the drawer
            // itself stays open.
            Remove(child, PeldevioDrawerResult.Canceled(child.DrawerId));
        }

        return Task.CompletedTask;
    }

    public Task CloseAllAsync()
    {
        // Walks from the top down, so each remaining drawer becomes the active one in turn as the
        // ones above it go.
        foreach (var item in Enumerable.Reverse(Items).ToList())
        {
            Remove(item, PeldevioDrawerResult.Canceled(item.DrawerId));
        }

        return Task.CompletedTask;
    }

    private bool Close(PeldevioDrawerStackItem item, PeldevioDrawerResult result, bool confirm)
    {
        if (confirm && !item.CanClose)
        {
            return false;
        }

        if (confirm && item.HasUnsavedChanges && CloseConfirmationRequested is { } handler)
        {
            var args = new PeldevioDrawerCloseConfirmationEventArgs(item,
                item.CloseConfirmationMessage ?? "Hay cambios sin guardar. ¿Cerrar de todos modos?");
            handler(this, args);
            if (args.Cancel)
            {
                return false;
            }
        }

        // All closes every other item from the top down, CascadeChildren closes only the item's
        // descendants, and any other value closes just the item. The others go first, so the
        // item's own result is completed last.
        var others = CloseBehavior switch
        {
            PeldevioDrawerCloseBehavior.All => Enumerable.Reverse(Items).Where(i => i != item).ToList(),
            PeldevioDrawerCloseBehavior.CascadeChildren => ChildrenOf(item.DrawerId),
            _ => new List<PeldevioDrawerStackItem>()
        };
        foreach (var other in others)
        {
            Remove(other, PeldevioDrawerResult.Canceled(other.DrawerId));
        }

        Remove(item, result);
        return true;
    }

    private void Remove(PeldevioDrawerStackItem item, PeldevioDrawerResult result)
    {
        var index = IndexOf(item);
        if (index < 0)
        {
            return;
        }

        var drawer = _entries[index].Drawer;
        _entries.RemoveAt(index);
        // The entry is removed before IsOpen turns false, so the PropertyChanged handler finds
        // IndexOf -1 and does not call Close again.
        drawer.IsOpen = false;
        item.IsActive = false;
        item.Complete(result);
        RefreshActive();
        // Focus moves to the new top drawer, if any remain.
        if (_entries.Count > 0)
        {
            _entries[^1].Drawer.Focus();
        }
    }

    /// <summary>The descendants of a drawer, the most recent first.</summary>
    private List<PeldevioDrawerStackItem> ChildrenOf(string drawerId)
    {
        var ids = new HashSet<string> { drawerId };
        var children = new List<PeldevioDrawerStackItem>();
        foreach (var (item, _) in _entries)
        {
            // One forward pass finds a descendant only if it was opened after its parent; e.g. A
            // opens B and B opens C, and ids grows {A}, {A,B}, {A,B,C}. ids.Add also skips a
            // repeated id.
            if (item.ParentDrawerId is { } parent && ids.Contains(parent) && ids.Add(item.DrawerId))
            {
                children.Add(item);
            }
        }

        // Reversed so the newest descendant comes first and is removed before its ancestors.
        children.Reverse();
        return children;
    }

    private int IndexOf(PeldevioDrawerStackItem item) => _entries.FindIndex(e => e.Item == item);

    private void RefreshActive()
    {
        for (var i = 0; i < _entries.Count; i++)
        {
            var (item, drawer) = _entries[i];
            // Only the last entry is active; every other entry gets the is-inactive class, and the
            // first one also gets stack-base.
            item.IsActive = i == _entries.Count - 1;
            drawer.Classes.Set("is-inactive", !item.IsActive);
            drawer.Classes.Set("stack-base", i == 0);
        }
    }
}
