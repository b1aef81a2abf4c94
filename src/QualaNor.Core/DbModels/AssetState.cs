/*
 * Defines a stored asset state with a name, a description, a message and flags marking it as
 * default, issued, disabled or detached, plus a color and its linked assets. The color lives in
 * the private hexColor string, which AddMapping maps to a column named Color; the public Color
 * property converts to and from that string on each access. IsManaged comes from a translatable
 * expression, so the same rule can be evaluated on an instance. Validate requires a name and
 * rejects a state that is both default and issued.
 */
using Newtonsoft.Json;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Linq.Translations;

using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Models;
using Sylenix.Observable.Attributes;
using Sylenix.Observable.Validation;

using QualaNor.Core.Classes;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels
{
	[JSViewModel]
	[Display(nameof(AssetState),typeof(LocalizedText))]
	[CollectionDisplay("AssetStates",typeof(LocalizedText))]
	public class AssetState : DbEntity, IValidatableEntity
	{
		public AssetState()
		{
			// Starts with an empty relationship list, so callers can add to Assets on a new
			// instance without a null check.
			Assets = new List<AssetStateRelationship>();
		}

		[ObservableDbMapping("Color", true)]
		private string hexColor { get; set; }

		[Display("AssetState_Name", typeof(LocalizedText))]
		public string Name { get; set; }

		[Display("AssetState_Description", typeof(LocalizedText))]
		public string Description { get; set; }

		[Display("AssetState_PreventsUse", typeof(LocalizedText))]
		public bool PreventsUse { get; set; }

		[Display("AssetState_Message", typeof(LocalizedText))]
		public string Message { get; set; }

		[Display("AssetState_IsDefault", typeof(LocalizedText))]
		public bool IsDefault { get; set; }

		[Display("AssetState_IsIssuedState", typeof(LocalizedText))]
		public bool IsIssuedState { get; set; }

		[Display("AssetState_IsDisabledState", typeof(LocalizedText))]
		public bool IsDisabledState { get; set; }

		[Display("AssetState_IsDetachedState", typeof(LocalizedText))]
		public bool IsDetachedState { get; set; }

		[Display("AssetState_Color", typeof(LocalizedText))]
		[NotMapped]
		public SimpleColor Color
		{
			get => SimpleColorConverter.FromHexString(hexColor);
			set => hexColor = SimpleColorConverter.ToHexString(value);
		}

		[JsonIgnore]
		[Display("AssetState_Assets",typeof(LocalizedText))]
		public virtual ICollection<AssetStateRelationship> Assets { get; set; }

		/// <summary>
		/// Evaluates the compiled expression against this instance. It is true when IsDefault,
		/// IsDisabledState or IsIssuedState is set, and IsDetachedState alone does not make a state
		/// managed.
		/// </summary>
		public bool IsManaged => isManagedExpression.Evaluate(this);
		

		public override string ToString() => Name ?? base.ToString();

		public virtual void Validate()
		{
			if (string.IsNullOrEmpty(Name))
			{
				throw new ValidationException(LocalizedText.AssetState_Exception_NameRequired);
			}

			// A state may be default or issued, but not both. Either flag on its own passes.
			if (IsDefault && IsIssuedState)
			{
				throw new ValidationException(LocalizedText.AssetState_Exception_CannotBeDefaultAndIssued);
			}
		}

		private static readonly CompiledExpression<AssetState, bool> isManagedExpression =
			DefaultTranslationOf<AssetState>
				.Property(m => m.IsManaged)
				.Is(state => state.IsDefault || state.IsDisabledState || state.IsIssuedState);

		public static EntityTypeBuilder<AssetState> AddMapping(ModelBuilder modelBuilder)
		{
			var builder = modelBuilder.Entity<AssetState>();
			// hexColor is private, so it is mapped here by lambda. The column length is the length
			// of the nine-character sample string.
			builder.Property(m => m.hexColor)
				.HasColumnName("Color")
				.HasMaxLength("#00000000".Length)
				;
			return builder;
		}
	}
}
