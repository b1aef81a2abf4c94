/*
 * Defines an alert level with a name, a priority, a description and a color. The color lives in
 * the private hexColor string, which AddMapping maps to a "Color" column. The unmapped Color
 * property converts to and from SimpleColor through SimpleColorConverter on every access, so the
 * hex string is the only stored form.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Models;
using Sylenix.Observable.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(LocalizedText.SystemAlertLevel), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.SystemAlertLevels), typeof(LocalizedText))]
    public class SystemAlertLevel : DbEntity, IValidatableEntity
    {
        /// <summary>
        /// This private backing string is written only through the Color setter, so values reach it
        /// already converted by SimpleColorConverter.ToHexString.
        /// </summary>
        [ObservableDbMapping("Color", true)]
        private string hexColor { get; set; }
        [Display(nameof(LocalizedText.SystemAlertLevel_Name), typeof(LocalizedText))]
        public string Name { get; set; }
        [Display(nameof(LocalizedText.SystemAlertLevel_Priority), typeof(LocalizedText))]
        public SystemAlertLevelPriority Priority { get; set; }
        [Display(nameof(LocalizedText.SystemAlertLevel_Description), typeof(LocalizedText))]
        public string Description { get; set; }
        [NotMapped]
        [Display(nameof(LocalizedText.SystemAlertLevel_Color), typeof(LocalizedText))]
        public SimpleColor Color
        {
            get
            {
                // The conversion runs on every read, so each call builds a new SimpleColor from
                // the current string.
                return SimpleColorConverter.FromHexString(hexColor);
            }
            set
            {
                hexColor = SimpleColorConverter.ToHexString(value);
            }
        }

        public void Validate()
        {
            // Only Name is required, and IsNullOrEmpty lets a name made only of whitespace pass.
            if (string.IsNullOrEmpty(Name))
                throw new ValidationException(LocalizedText.SystemAlertLevel_Exception_NameRequired);
        }

        public static EntityTypeBuilder<SystemAlertLevel> AddMapping(ModelBuilder modelBuilder)
        {
            var res = modelBuilder.Entity<SystemAlertLevel>();

            // The maximum length is taken from the literal "#00000000", which is 9 characters: a
            // '#' followed by eight hex digits. Any hex string the converter writes must fit
            // within that length.
            res.Property(m => m.hexColor)
                .HasColumnName("Color")
                .HasMaxLength("#00000000".Length);

            return res;
        }
    }
}
