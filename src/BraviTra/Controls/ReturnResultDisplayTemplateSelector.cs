/*
 * Picks which of five settable data templates displays a result item, chosen by the item's runtime
 * type.
 */
using Xamarin.Forms;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.SensorTypes.RadFlash;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.Dmc;


namespace BraviTra.Controls
{
    public class ReturnResultDisplayTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EpdTemplate { get; set; }
        public DataTemplate NeutronEpdTemplate { get; set; }
        public DataTemplate RadFlashTemplate { get; set; }
        public DataTemplate RadEyeTemplate { get; set; }
        public DataTemplate DmcTemplate { get; set; }


        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Checks run in order and the first match wins, so an item that is both a
            // NeutronEpdResult and an EpdResult gets the neutron template.
            if (item is NeutronEpdResult) return NeutronEpdTemplate;
            if (item is EpdResult) return EpdTemplate;
            if (item is RadFlashResult) return RadFlashTemplate;
            if (item is RadEyeResult) return RadEyeTemplate;
            if (item is DmcResult) return DmcTemplate;
            // Any other item, including null, yields no template.
            return null;
        }
    }
}
