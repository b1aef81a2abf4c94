/*
 * Draws a horizontal bar whose filled share is where Value sits between Minimum and Maximum, shown
 * as the star widths of two grid columns, Column0 for the value and Column1 for the rest. Any
 * change to Value, Minimum, Maximum or ValueColor, and any change of the global log-scale setting,
 * runs Redraw, which passes all three numbers through ApplyScale before dividing. IsFlashing
 * starts or stops a fade loop on ValueColumn, and errors from drawing or animating are logged
 * rather than thrown.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ValueBar : ContentView
{
	private static ILogger log => LogHelper.GetLogger<ValueBar>();

	public ValueBar()
	{
		InitializeComponent();

		// The settings singleton holds a handler that references this bar only weakly, until the
		// binding context is cleared, so the bar redraws when the log-scale setting changes.
		settingsHandler = WeakSettingsHandler.Create(this, static (bar, sender, e) => bar.Settings_PropertyChanged(sender, e));
		BraviTra.Core.Settings.Instance.PropertyChanged += settingsHandler;

		// Draws once with the default values (0, 0, 1) so the bar has widths before any binding
		// sets them.
		Redraw();
	}

	protected override void OnBindingContextChanged()
	{
		base.OnBindingContextChanged();

		// The settings handler is removed for a null binding context and added again for a new one.
		BraviTra.Core.Settings.Instance.PropertyChanged -= settingsHandler;
		// Removing before adding keeps a single subscription however often the context changes.
		if (BindingContext is not null)
			BraviTra.Core.Settings.Instance.PropertyChanged += settingsHandler;
	}

	private readonly PropertyChangedEventHandler settingsHandler;

	public double Value
	{
		get => (double)GetValue(ValueProperty);
		set => SetValue(ValueProperty, value);
	}

	public double Minimum
	{
		get => (double)GetValue(MinimumProperty);
		set => SetValue(MinimumProperty, value);
	}

	public double Maximum
	{
		get => (double)GetValue(MaximumProperty);
		set => SetValue(MaximumProperty, value);
	}

	public Color ValueColor
	{
		get => (Color)GetValue(ValueColorProperty);
		set => SetValue(ValueColorProperty, value);
	}

	public bool IsFlashing
	{
		get => (bool)GetValue(IsFlashingProperty);
		set => SetValue(IsFlashingProperty, value);
	}

	public static readonly BindableProperty ValueProperty =
		BindableProperty.Create(nameof(Value), typeof(double), typeof(ValueBar), 0D, propertyChanged: Redraw);

	public static readonly BindableProperty MinimumProperty =
		BindableProperty.Create(nameof(Minimum), typeof(double), typeof(ValueBar), 0D, propertyChanged: Redraw);

	public static readonly BindableProperty MaximumProperty =
		BindableProperty.Create(nameof(Maximum), typeof(double), typeof(ValueBar), 1D, propertyChanged: Redraw);

	public static readonly BindableProperty ValueColorProperty =
		BindableProperty.Create(nameof(ValueColor), typeof(Color), typeof(ValueBar), Color.FromHex("#808080"), propertyChanged: Redraw);

	public static readonly BindableProperty IsFlashingProperty =
		BindableProperty.Create(nameof(IsFlashing), typeof(bool), typeof(ValueBar), false, propertyChanged: OnIsFlashingChanged);

	/// <summary>
	/// With log scale off the value passes through; with it on, the result is log10(value × 10)
	/// clamped to 1..9, e.g. 100 gives 3 and 0.5 gives about 0.7, raised to 1. A negative input
	/// gives NaN, which the clamps leave as NaN.
	/// </summary>
	public static double ApplyScale(double value)
	{
		if (Core.Settings.Instance.IsLogScaleEnabled is false)
			return value;

		return Math.Max(1, Math.Min(Math.Log10(value * 10), 9));
	}

	private static void OnIsFlashingChanged(BindableObject bindable, object oldValue, object newValue)
	{
		((ValueBar)bindable).OnIsFlashingChanged();
	}

	/// <summary>
	/// Fades ValueColumn out and in, 250 ms each way, while IsFlashing is true; FadeTo yields true
	/// when cancelled, so a cancelled fade-out skips the fade-in. Clearing IsFlashing cancels the
	/// running fade, the loop sees the flag, exits and restores full opacity.
	/// </summary>
	private async void OnIsFlashingChanged()
	{
		// The method is async void, so this catch is the only place its exceptions are handled.
		try
		{
			if (IsFlashing is false)
			{
				ValueColumn.CancelAnimations();
				return;
			}

			while (IsFlashing is true)
				if (await ValueColumn.FadeTo(0, 250, Easing.CubicIn) is false)
					await ValueColumn.FadeTo(1, 250, Easing.CubicOut);

			ValueColumn.Opacity = 1;
		}
		catch (Exception e)
		{
			log.Error(exception: e, messageTemplate: m =>
				m(IsFlashing ? "An error occurred when starting the flash animation." : "An error occurred when stopping the flash animation."));
		}
	}

	private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName is nameof(Core.Settings.IsLogScaleEnabled))
			Redraw();
	}

	private static void Redraw(BindableObject bindable, object oldValue, object newValue)
	{
		((ValueBar)bindable).Redraw();
	}

	/// <summary>
	/// With linear scale, Minimum 0, Maximum 10 and Value 2.5, Column0 gets 0.25 and Column1 0.75.
	/// </summary>
	private void Redraw()
	{
		try
		{
			// Both columns always keep at least this share, so neither star width is zero.
			const double minimumValue = 0.0000001;

			if (Minimum < Maximum)
			{
				var scaledMaximum = ApplyScale(Maximum);
				var scaledMinimum = ApplyScale(Minimum);
				var scaledValue = ApplyScale(Value);
				double range = scaledMaximum - scaledMinimum;
				double value = scaledValue - scaledMinimum;

				// Under log scale, Minimum 0 and Maximum 1 both scale to 1, giving a zero range;
				// NaN comes from a NaN input or, under log scale, a negative one. Both draw an
				// empty bar.
				if (range == 0 || double.IsNaN(value))
				{
					Column0.Width = new GridLength(minimumValue, GridUnitType.Star);
					Column1.Width = new GridLength(1 - minimumValue, GridUnitType.Star);
				}
				else
				{
					double value0 = Math.Min(Math.Max(minimumValue, value / range), 1 - minimumValue);
					double value1 = Math.Min(Math.Max(minimumValue, 1 - value0), 1 - minimumValue);
					Column0.Width = new GridLength(value0, GridUnitType.Star);
					Column1.Width = new GridLength(value1, GridUnitType.Star);
				}
			}
			else
			{
				// Reached when Minimum is not below Maximum or either is NaN.
				Column0.Width = new GridLength(minimumValue, GridUnitType.Star);
				Column1.Width = new GridLength(1 - minimumValue, GridUnitType.Star);
			}
		}
		catch (Exception e)
		{
			log.Error(exception: e, messageTemplate: m => m("An error occurred when drawing the value bar. (minimum: {0}, value: {1}, maximum: {2})", Minimum, Value, Maximum));
		}
	}
}
