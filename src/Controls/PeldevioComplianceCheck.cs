using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace SolleVo.UiKit.Avalonia.Controls;

/// <summary>
/// Verificación de cumplimiento con colores de estado tomados de los tokens del tema
/// (<c>PeldevioBrushSuccess*</c>, <c>PeldevioBrushWarning*</c>, etc.).
/// </summary>
public class PeldevioComplianceCheck : INotifyPropertyChanged
{
    private string? _checkName;
    private string? _description;
    private PeldevioComplianceStatus _status;
    private string? _comment;
    private string? _category;
    private bool _isExpanded;

    // Colores de estado leídos de los recursos del tema, con fallback
    // a valores hex si el recurso no está disponible.
    private static readonly Dictionary<PeldevioComplianceStatus, (string Key, string Fallback)> StatusForegrounds = new()
    {
        [PeldevioComplianceStatus.Passed] = ("PeldevioBrushSuccess", "#047857"),
        [PeldevioComplianceStatus.Failed] = ("PeldevioBrushDanger", "#DC2626"),
        [PeldevioComplianceStatus.Warning] = ("PeldevioBrushWarning", "#D97706"),
        [PeldevioComplianceStatus.Pending] = ("PeldevioBrushTextMuted", "#6B7280"),
        [PeldevioComplianceStatus.Skipped] = ("PeldevioBrushTextDisabled", "#9CA3AF")
    };

    /// <summary>
    /// Same statuses as the foreground table. A status missing here uses the muted surface colour
    /// in StatusBackground.
    /// </summary>
    private static readonly Dictionary<PeldevioComplianceStatus, (string Key, string Fallback)> StatusBackgrounds = new()
    {
        [PeldevioComplianceStatus.Passed] = ("PeldevioBrushSuccessBg", "#DCFCE7"),
        [PeldevioComplianceStatus.Failed] = ("PeldevioBrushDangerBg", "#FEE2E2"),
        [PeldevioComplianceStatus.Warning] = ("PeldevioBrushWarningBg", "#FEF3C7"),
        [PeldevioComplianceStatus.Pending] = ("PeldevioBrushSurfaceMuted", "#F3F4F6"),
        [PeldevioComplianceStatus.Skipped] = ("PeldevioBrushSurfaceDisabled", "#F9FAFB")
    };

    public string? CheckName
    {
        get => _checkName;
        // These setters raise on every assignment, even when the value does not change.
        set { _checkName = value; OnPropertyChanged(); }
    }

    public string? Description
    {
        get => _description;
        set { _description = value; OnPropertyChanged(); OnPropertyChanged(nameof(HasDescription)); }
    }

    public PeldevioComplianceStatus Status
    {
        get => _status;
        // The status-derived properties are computed on read, so each must be raised here. A new
        // one left out would keep showing the old value in bindings.
        set
        {
            _status = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(StatusIcon));
            OnPropertyChanged(nameof(StatusColor));
            OnPropertyChanged(nameof(StatusBackground));
            OnPropertyChanged(nameof(StatusText));
        }
    }

    public string? Comment
    {
        get => _comment;
        set { _comment = value; OnPropertyChanged(); OnPropertyChanged(nameof(HasComment)); }
    }

    public string? Category
    {
        get => _category;
        set { _category = value; OnPropertyChanged(); }
    }

    public bool IsExpanded
    {
        get => _isExpanded;
        set { _isExpanded = value; OnPropertyChanged(); }
    }

    public bool HasDescription => !string.IsNullOrWhiteSpace(Description);
    public bool HasComment => !string.IsNullOrWhiteSpace(Comment);

    /// <summary>
    /// Any status outside the five known ones shows the Pending icon; StatusText does the same.
    /// </summary>
    public string StatusIcon => Status switch
    {
        PeldevioComplianceStatus.Passed => "checkmark",
        PeldevioComplianceStatus.Failed => "dismiss",
        PeldevioComplianceStatus.Warning => "warning",
        PeldevioComplianceStatus.Pending => "clock",
        PeldevioComplianceStatus.Skipped => "subtract",
        _ => "clock"
    };

    /// <summary>
    /// A status value not in the table, such as an undefined enum cast, gets the muted text colour.
    /// </summary>
    public Color StatusColor
        => StatusForegrounds.TryGetValue(Status, out var brush)
            ? ResolveStatusColor(brush.Key, brush.Fallback)
            : ResolveStatusColor("PeldevioBrushTextMuted", "#6B7280");

    public Color StatusBackground
        => StatusBackgrounds.TryGetValue(Status, out var brush)
            ? ResolveStatusColor(brush.Key, brush.Fallback)
            : ResolveStatusColor("PeldevioBrushSurfaceMuted", "#F3F4F6");

    /// <summary>
    /// A Color resource is used as is and a solid brush gives its Color. A missing resource, any
    /// other brush type, no running Application or a lookup exception all use the hex fallback.
    /// </summary>
    private static Color ResolveStatusColor(string key, string fallbackHex)
    {
        try
        {
            // Application.Current is null outside a running app, which leads to the fallback.
            var resource = Application.Current?.FindResource(key);
            return resource switch
            {
                Color color => color,
                ISolidColorBrush brush => brush.Color,
                _ => Color.Parse(fallbackHex)
            };
        }
        catch
        {
            return Color.Parse(fallbackHex);
        }
    }

    public string StatusText => Status switch
    {
        PeldevioComplianceStatus.Passed => "Cumple",
        PeldevioComplianceStatus.Failed => "Incumple",
        PeldevioComplianceStatus.Warning => "Observado",
        PeldevioComplianceStatus.Pending => "Pendiente",
        PeldevioComplianceStatus.Skipped => "Omitido",
        _ => "Pendiente"
    };

    public PeldevioComplianceCheck()
    {
        _isExpanded = false;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string? name = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
