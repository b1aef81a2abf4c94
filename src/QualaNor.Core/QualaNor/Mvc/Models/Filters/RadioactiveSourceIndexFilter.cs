/*
 * Narrows the asset index filter to radioactive sources. On top of the asset conditions, it adds
 * conditions on the source's nuclides, parent, form and nearness to expiry, each only when its
 * criterion is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Mvc.Models.Filters.Abstractions;

namespace QualaNor.Mvc.Models.Filters
{
    [Sylenix.CS.Attributes.JSViewModel]
    public class RadioactiveSourceIndexFilter : AssetIndexFilter<RadioactiveSource>
    {
        public Guid? NuclideId { get; set; }
        public Guid? ParentId { get; set; }
        public DecayEmissionType? DecayEmissionType { get; set; }
        public RadioactiveSourceForm? Form { get; set; }
        public DateTimeInterval EffectiveExpiryDate { get; set; }
        public int? ExpiresWithin { get; set; }

        protected override IEnumerable<Expression<Func<RadioactiveSource, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();
            
            if(NuclideId.HasValue) expressions.Add(m => m.Nuclides.Any(n => n.NuclideId == NuclideId.Value));
            if(ParentId.HasValue) expressions.Add(m => m.ParentId == ParentId.Value);
            // HasFlag holds when the nuclide's emission type contains every bit of the requested
            // value, and one such nuclide is enough for the source to match.
            if(DecayEmissionType.HasValue) expressions.Add(m => m.Nuclides.Any(n => n.Nuclide.DecayEmissionType.HasFlag(DecayEmissionType.Value)));
            if(Form.HasValue) expressions.Add(m => m.Form == Form.Value);
            
            if(ExpiresWithin.HasValue)
            {
                // With ExpiresWithin 30, the threshold is midnight UTC thirty days ahead, and
                // sources whose expiry has already passed are excluded.
                var dateThreshold = DateTime.UtcNow.Date.AddDays(ExpiresWithin.Value);
                expressions.Add(m => m.EffectiveExpiryDate <= dateThreshold && m.EffectiveExpiryDate > DateTime.UtcNow);
            }
            
            return expressions;
        }

    }
}
