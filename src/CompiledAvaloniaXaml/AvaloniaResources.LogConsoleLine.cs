namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        private partial class XamlClosure_4
        {
            public static object Build_430(global::System.IServiceProvider _)
            {
                var ctx = CreateContext(_);
                ctx.IntermediateRoot = new global::Avalonia.Controls.Border() { };
                object ctx_0 = ctx.IntermediateRoot;
                ((global::System.ComponentModel.ISupportInitialize)(ctx_0)).BeginInit();
                global::Avalonia.Controls.Border ctz = (global::Avalonia.Controls.Border)ctx_0;
                ctx.PushParent(ctz);
                // Padding
                ((global::Avalonia.Controls.Decorator)(ctz)).Padding = new global::Avalonia.Thickness(0, 6, 0, 6);
                object set_1 = ctx_0;
                global::Avalonia.Controls.Border _1 = ctz;
                global::Avalonia.Controls.Border t = ctz;
                // Child
                global::Avalonia.Controls.Grid tn = new global::Avalonia.Controls.Grid() { };
                global::Avalonia.Controls.Grid cug = tn;
                ((global::System.ComponentModel.ISupportInitialize)(tn)).BeginInit();
                ((global::Avalonia.Controls.Decorator)(t)).Child = (global::Avalonia.Controls.Control)tn;
                global::Avalonia.Controls.Grid grid_0 = cug;
                global::Avalonia.Controls.Grid _0 = grid_0;
                ctx.PushParent(_0);
                global::Avalonia.Controls.Grid set_3 = _0;
                // ColumnDefinitions
                global::Avalonia.Controls.ColumnDefinitions cty = new global::Avalonia.Controls.ColumnDefinitions() { };
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)(cty)).Capacity = 3;
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)(cty)).Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(24, global::Avalonia.Controls.GridUnitType.Pixel)));
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)(cty)).Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(1, global::Avalonia.Controls.GridUnitType.Star)));
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.ColumnDefinition>)(cty)).Add(new global::Avalonia.Controls.ColumnDefinition(new global::Avalonia.Controls.GridLength(0, global::Avalonia.Controls.GridUnitType.Auto)));
                set_3.ColumnDefinitions = cty;
                // VerticalAlignment
                ((global::Avalonia.Layout.Layoutable)(_0)).VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                global::Avalonia.Controls.Controls get_5 = ((global::Avalonia.Controls.Panel)(_0)).Children;
                // Children
                global::Avalonia.Controls.Border tn_0 = new global::Avalonia.Controls.Border() { };
                global::Avalonia.Controls.Border cvm = tn_0;
                ((global::System.ComponentModel.ISupportInitialize)(tn_0)).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)(get_5)).Add((global::Avalonia.Controls.Control)tn_0);
                global::Avalonia.Controls.Border border_0 = cvm;
                ctz = border_0;
                ctx.PushParent(ctz);
                // Width
                ((global::Avalonia.Layout.Layoutable)(ctz)).Width = 16;
                // Height
                ((global::Avalonia.Layout.Layoutable)(ctz)).Height = 16;
                // CornerRadius
                ctz.CornerRadius = new global::Avalonia.CornerRadius(8);
                global::Avalonia.Controls.Border _2 = ctz;
                global::Avalonia.Controls.Border set_5 = ctz;
                // Background
                global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush> _3 = global::Avalonia.Controls.Border.BackgroundProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension _4 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("BackgroundBrush",
                        static (_) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).BackgroundBrush,
                        static (_, __) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).BackgroundBrush = (global::Avalonia.Media.IBrush)__,
                        typeof(global::Avalonia.Media.IBrush)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                XamlIlContext.Context<global::Avalonia.Styling.Styles> _5 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
                global::Avalonia.Data.CompiledBinding _6 = _4.ProvideValue(_5);
                ctx.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)(set_5)).Bind((global::Avalonia.AvaloniaProperty)_3, (global::Avalonia.Data.BindingBase)_6);
                // VerticalAlignment
                ((global::Avalonia.Layout.Layoutable)(_2)).VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                global::Avalonia.Controls.Border set_7 = _2;
                // Child
                global::Avalonia.Controls.TextBlock tn_1 = new global::Avalonia.Controls.TextBlock() { };
                global::Avalonia.Controls.TextBlock cwh = tn_1;
                ((global::System.ComponentModel.ISupportInitialize)(tn_1)).BeginInit();
                ((global::Avalonia.Controls.Decorator)(set_7)).Child = (global::Avalonia.Controls.Control)tn_1;
                global::Avalonia.Controls.TextBlock textBlock_0 = cwh;
                global::Avalonia.Controls.TextBlock ctw = textBlock_0;
                ctx.PushParent(ctw);
                // FontFamily
                ctw.FontFamily = global::SolleVo.UiKit.Avalonia.Controls.FluentIconGlyphs.FontFamily;
                // FontSize
                ctw.FontSize = 10;
                global::Avalonia.Controls.TextBlock _7 = ctw;
                global::Avalonia.Controls.TextBlock set_9 = ctw;
                // Foreground
                global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush> _8 = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension _9 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Brush",
                        static (_) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Brush,
                        static (_, __) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Brush = (global::Avalonia.Media.IBrush)__,
                        typeof(global::Avalonia.Media.IBrush)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                XamlIlContext.Context<global::Avalonia.Styling.Styles> _10 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                global::Avalonia.Data.CompiledBinding _11 = _9.ProvideValue(_10);
                ctx.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)(set_9)).Bind((global::Avalonia.AvaloniaProperty)_8, (global::Avalonia.Data.BindingBase)_11);
                // HorizontalAlignment
                ((global::Avalonia.Layout.Layoutable)(_7)).HorizontalAlignment = global::Avalonia.Layout.HorizontalAlignment.Center;
                // VerticalAlignment
                ((global::Avalonia.Layout.Layoutable)(_7)).VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                // Text
                global::Avalonia.StyledProperty<string> _12 = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension _13 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Glyph",
                        static (_) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Glyph,
                        static (_, __) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Glyph = (string)__,
                        typeof(string)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                XamlIlContext.Context<global::Avalonia.Styling.Styles> _14 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding _15 = _13.ProvideValue(_14);
                ctx.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)(_7)).Bind((global::Avalonia.AvaloniaProperty)_12, (global::Avalonia.Data.BindingBase)_15);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(textBlock_0)).EndInit();
                // Child
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(cvm)).EndInit();
                global::Avalonia.Controls.Controls _16 = ((global::Avalonia.Controls.Panel)(_0)).Children;
                // Children
                global::Avalonia.Controls.StackPanel tn_2 = new global::Avalonia.Controls.StackPanel() { };
                global::Avalonia.Controls.StackPanel cxi = tn_2;
                ((global::System.ComponentModel.ISupportInitialize)(tn_2)).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)(_16)).Add((global::Avalonia.Controls.Control)tn_2);
                global::Avalonia.Controls.StackPanel stackPanel_0 = cxi;
                global::Avalonia.Controls.StackPanel _17 = stackPanel_0;
                ctx.PushParent(_17);
                // Column
                global::Avalonia.Controls.Grid.SetColumn((global::Avalonia.Controls.Control)_17, 1);
                // Spacing
                _17.Spacing = 1;
                // Margin
                ((global::Avalonia.Layout.Layoutable)(_17)).Margin = new global::Avalonia.Thickness(10, 0, 0, 0);
                // VerticalAlignment
                ((global::Avalonia.Layout.Layoutable)(_17)).VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                global::Avalonia.Controls.StackPanel _18 = _17;
                global::Avalonia.Controls.StackPanel _19 = _17;
                global::Avalonia.Controls.Controls _20 = ((global::Avalonia.Controls.Panel)(_17)).Children;
                // Children
                global::Avalonia.Controls.TextBlock tn_3 = new global::Avalonia.Controls.TextBlock() { };
                global::Avalonia.Controls.TextBlock cyv = tn_3;
                ((global::System.ComponentModel.ISupportInitialize)(tn_3)).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)(_20)).Add((global::Avalonia.Controls.Control)tn_3);
                global::Avalonia.Controls.TextBlock textBlock_1 = cyv;
                ctw = textBlock_1;
                ctx.PushParent(ctw);
                global::Avalonia.Controls.TextBlock _21 = ctw;
                global::Avalonia.Controls.TextBlock _22 = ctw;
                // Text
                global::Avalonia.StyledProperty<string> _23 = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension _24 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Title",
                        static (_) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Title,
                        static (_, __) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Title = (string)__,
                        typeof(string)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                XamlIlContext.Context<global::Avalonia.Styling.Styles> _25 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding _26 = _24.ProvideValue(_25);
                ctx.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)(_22)).Bind((global::Avalonia.AvaloniaProperty)_23, (global::Avalonia.Data.BindingBase)_26);
                // FontSize
                _21.FontSize = 13;
                // FontWeight
                _21.FontWeight = global::Avalonia.Media.FontWeight.Medium;
                global::Avalonia.Controls.TextBlock _27 = _21;
                // Foreground
                global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush> _28 = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension _29 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"PeldevioBrushTextHeading");
                XamlIlContext.Context<global::Avalonia.Styling.Styles> _30 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                global::Avalonia.Data.BindingBase _31 = _29.ProvideValue(_30);
                ctx.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)(_27)).Bind((global::Avalonia.AvaloniaProperty)_28, _31);
                // TextWrapping
                _27.TextWrapping = global::Avalonia.Media.TextWrapping.NoWrap;
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(textBlock_1)).EndInit();
                global::Avalonia.Controls.Controls _32 = ((global::Avalonia.Controls.Panel)(_18)).Children;
                // Children
                global::Avalonia.Controls.TextBlock tn_4 = new global::Avalonia.Controls.TextBlock() { };
                global::Avalonia.Controls.TextBlock cze = tn_4;
                ((global::System.ComponentModel.ISupportInitialize)(tn_4)).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)(_32)).Add((global::Avalonia.Controls.Control)tn_4);
                global::Avalonia.Controls.TextBlock textBlock_2 = cze;
                ctw = textBlock_2;
                ctx.PushParent(ctw);
                global::Avalonia.Controls.TextBlock _33 = ctw;
                global::Avalonia.Controls.TextBlock _34 = ctw;
                // Text
                global::Avalonia.StyledProperty<string> _35 = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension _36 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Description",
                        static (_) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Description,
                        static (_, __) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Description = (string)__,
                        typeof(string)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                XamlIlContext.Context<global::Avalonia.Styling.Styles> _37 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding _38 = _36.ProvideValue(_37);
                ctx.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)(_34)).Bind((global::Avalonia.AvaloniaProperty)_35, (global::Avalonia.Data.BindingBase)_38);
                // FontSize
                _33.FontSize = 12;
                global::Avalonia.Controls.TextBlock _39 = _33;
                // Foreground
                global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush> _40 = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension _41 = new global::Avalonia.Markup.Xaml.MarkupExtensions.DynamicResourceExtension((object)"PeldevioBrushTextMuted");
                XamlIlContext.Context<global::Avalonia.Styling.Styles> _42 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                global::Avalonia.Data.BindingBase _43 = _41.ProvideValue(_42);
                ctx.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)(_39)).Bind((global::Avalonia.AvaloniaProperty)_40, _43);
                // TextWrapping
                _39.TextWrapping = global::Avalonia.Media.TextWrapping.Wrap;
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(textBlock_2)).EndInit();
                // Children
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(cxi)).EndInit();
                // Children
                global::Avalonia.Controls.Controls _44 = ((global::Avalonia.Controls.Panel)(_0)).Children;
                // Children
                global::Avalonia.Controls.Border tn_5 = new global::Avalonia.Controls.Border() { };
                global::Avalonia.Controls.Border cyi = tn_5;
                ((global::System.ComponentModel.ISupportInitialize)(tn_5)).BeginInit();
                ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Controls.Control>)(_44)).Add((global::Avalonia.Controls.Control)tn_5);
                global::Avalonia.Controls.Border border_1 = cyi;
                ctz = border_1;
                ctx.PushParent(ctz);
                // Column
                global::Avalonia.Controls.Grid.SetColumn((global::Avalonia.Controls.Control)ctz, 2);
                // Padding
                ((global::Avalonia.Controls.Decorator)(ctz)).Padding = new global::Avalonia.Thickness(8, 2, 8, 2);
                // CornerRadius
                ctz.CornerRadius = new global::Avalonia.CornerRadius(4);
                global::Avalonia.Controls.Border _45 = ctz;
                global::Avalonia.Controls.Border set_11 = ctz;
                // Background
                global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush> _46 = global::Avalonia.Controls.Border.BackgroundProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension _47 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("BackgroundBrush",
                        static (_) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).BackgroundBrush,
                        static (_, __) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).BackgroundBrush = (global::Avalonia.Media.IBrush)__,
                        typeof(global::Avalonia.Media.IBrush)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                XamlIlContext.Context<global::Avalonia.Styling.Styles> _48 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.Border.BackgroundProperty;
                global::Avalonia.Data.CompiledBinding _49 = _47.ProvideValue(_48);
                ctx.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)(set_11)).Bind((global::Avalonia.AvaloniaProperty)_46, (global::Avalonia.Data.BindingBase)_49);
                // VerticalAlignment
                ((global::Avalonia.Layout.Layoutable)(_45)).VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center;
                global::Avalonia.Controls.Border set_13 = _45;
                // Child
                global::Avalonia.Controls.TextBlock tn_6 = new global::Avalonia.Controls.TextBlock() { };
                global::Avalonia.Controls.TextBlock cyc = tn_6;
                ((global::System.ComponentModel.ISupportInitialize)(tn_6)).BeginInit();
                ((global::Avalonia.Controls.Decorator)(set_13)).Child = (global::Avalonia.Controls.Control)tn_6;
                global::Avalonia.Controls.TextBlock textBlock_3 = cyc;
                ctw = textBlock_3;
                ctx.PushParent(ctw);
                global::Avalonia.Controls.TextBlock _50 = ctw;
                global::Avalonia.Controls.TextBlock _51 = ctw;
                // Text
                global::Avalonia.StyledProperty<string> _52 = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension _53 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Category",
                        static (_) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Category,
                        static (_, __) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Category = (string)__,
                        typeof(string)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                XamlIlContext.Context<global::Avalonia.Styling.Styles> _54 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.TextProperty;
                global::Avalonia.Data.CompiledBinding _55 = _53.ProvideValue(_54);
                ctx.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)(_51)).Bind((global::Avalonia.AvaloniaProperty)_52, (global::Avalonia.Data.BindingBase)_55);
                // FontSize
                _50.FontSize = 11;
                // FontWeight
                _50.FontWeight = global::Avalonia.Media.FontWeight.SemiBold;
                global::Avalonia.Controls.TextBlock _56 = _50;
                // Foreground
                global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush> _57 = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension _58 = new global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindingExtension(new global::Avalonia.Data.CompiledBindingPathBuilder().Property(new global::Avalonia.Data.Core.ClrPropertyInfo("Brush",
                        static (_) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Brush,
                        static (_, __) => ((global::SolleVo.UiKit.Avalonia.Controls.LogConsoleLineItem)_).Brush = (global::Avalonia.Media.IBrush)__,
                        typeof(global::Avalonia.Media.IBrush)),
                    global::Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings.PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                    .Build());
                XamlIlContext.Context<global::Avalonia.Styling.Styles> _59 = ctx;
                ctx.ProvideTargetProperty = global::Avalonia.Controls.TextBlock.ForegroundProperty;
                global::Avalonia.Data.CompiledBinding _60 = _58.ProvideValue(_59);
                ctx.ProvideTargetProperty = null;
                ((global::Avalonia.AvaloniaObject)(_56)).Bind((global::Avalonia.AvaloniaProperty)_57, (global::Avalonia.Data.BindingBase)_60);
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(textBlock_3)).EndInit();
                // Child
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(cyi)).EndInit();
                // Children
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(cug)).EndInit();
                var r = set_1;
                ctx.PopParent();
                ((global::System.ComponentModel.ISupportInitialize)(ctx.IntermediateRoot)).EndInit();
                return r;
            }
        }
    }
}
