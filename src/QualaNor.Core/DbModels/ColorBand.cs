/*
 * Describes one color band, a threshold value with a color, belonging to a color band
 * configuration. The color lives in the private hexColor string, which AddMapping maps to a Color
 * column sized by a nine-character sample. The public Color property converts that string on each
 * access.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using System;
using System.ComponentModel.DataAnnotations.Schema;

using Newtonsoft.Json;

using Sylenix.Observable.Attributes;
using Sylenix.Observable.Validation;
using Sylenix.CS.Universal.Models;
using Sylenix.CS.Attributes;

using QualaNor.Core.Classes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels
{
	[JSViewModel]
	public class ColorBand : ScopeManagedEntity, IValidatableEntity
	{
		[ObservableDbMapping("Color", true)]
		private string hexColor { get; set; }

		public double ThresholdValue { get; set; }

		public Guid ColorBandConfigurationId { get; set; }
		[JsonIgnore]
		public virtual ColorBandConfiguration ColorBandConfiguration { get; set; }

		[NotMapped]
		public SimpleColor Color
		{
			get => SimpleColorConverter.FromHexString(hexColor);
			set => hexColor = SimpleColorConverter.ToHexString(value);
		}
		
		public static EntityTypeBuilder<ColorBand> AddMapping(ModelBuilder modelBuilder)
		{
			var builder = modelBuilder.Entity<ColorBand>();
			builder.Property(m => m.hexColor)
				.HasColumnName("Color")
				.HasMaxLength("#00000000".Length)
				;
			return builder;
		}

		public virtual void Validate()
		{
			// Validation runs on the converted Color rather than the raw string, so any stored
			// value the converter turns into null is rejected.
			if (Color == null)
			{
				throw new ValidationException(LocalizedText.ColorBand_Exception_ColorRequired);
			}
		}
	}
}
