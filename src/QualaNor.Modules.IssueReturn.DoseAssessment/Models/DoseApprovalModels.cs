using System.Xml.Serialization;

namespace QualaNor.Modules.IssueReturn.DoseAssessment.Models
{
    public class AdsAmend
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances.
        /// </summary>
        public AdsAmend()
        {

        }

        [XmlElement("SITEID")]
        public int SiteId { get; set; }                 //The site number	Integer	17	 	Amend
        [XmlElement("AMENDEDVISITID")]
        public int AmendedVisitId { get; set; }        //The numeric portion of the visit identifier	Integer	24567890	    Amend
        [XmlElement("AMENDMENTDATE")]
        public System.DateTime AmendmentDate { get; set; }       //The date the amendment was authorised	DateTime	1/31/2010 11:56:29	12/12/2012 9:01:29 AM	Amend
        [XmlElement("AMENDMENTDESCRIPTION")]
        public string AmendmentDescription { get; set; }   //The description of the amendment	String given to the amendment (review)	“Not suitable for reporting”	Available for sequence status amendments
        [XmlElement("AMENDERNAME")]
        public string AmenderName { get; set; }            //The name of the person authorising the amendment	String	Amend
        [XmlElement("PREVHP10DOSE")]
        public double PrevHp10Dose { get; set; }           //The previous Hp(10) dose in mSv	Double	3.21	(30.0)	Amend

        //The new Hp(10) dose in mSv	Double	3.21	(30.0)	Amend
        [XmlElement("NEWHP10DOSE")]
        public double NewHp10Dose { get; set; }
        [XmlElement("PREVHP07DOSE")]
        public double PrevHp07Dose { get; set; }           //The previous Hp(0.07) dose in mSv	Double	3.21	“Haven’t Dosimeter”	Amend

        //The new Hp(0.07) dose in mSv	Double	3.21	"Haven’t Dosimeter”	Amend
        [XmlElement("NEWHP07DOSE")]
        public double NewHp07Dose { get; set; }

        //To trace the pair of platter images,
        //                        SITEID + AMENDEDVISITID is not enough as it corresponds to one run only, so RUNNUMBER is required
        [XmlElement("RUNNUMBER")]
        public int RunNumber { get; set; }

        //MONTHWORN	The month that the dosemeter was worn	String	01	“04” represents April	Available for sequence status amendments
        [XmlIgnore]
        public int MonthWorn { get; set; }

        /// <summary>
        /// Written as two digits, so MonthWorn 4 becomes "04". Reading uses int.Parse, so an empty
        /// or non-numeric value throws and deserialization fails.
        /// </summary>
        [XmlElement("MONTHWORN")]
        public string MonthWornString { get => MonthWorn.ToString("00"); set => MonthWorn = int.Parse(value); }

        [XmlElement("YEARWORN")]
        public int YearWorn { get; set; }
    }

    public class AdsVisit
    {
        public AdsVisit()
        {

        }

        /// <summary>
        /// These element names are mixed case, unlike AdsAmend's; XML names are case-sensitive, so
        /// they must match the incoming XML exactly.
        /// </summary>
        [XmlElement("SiteId")]
        public int SiteId { get; set; }
        [XmlElement("PersonId")]
        public int PersonId { get; set; }
        [XmlElement("VisitId")]
        public int VisitId { get; set; }
        [XmlElement("RUNNUMBER")]
        public int RunNumber { get; set; }

        /// <summary>
        /// Ignored so the month is serialized only once, as the two-digit MONTHWORN string.
        /// </summary>
        [XmlIgnore]
        public int MonthWorn { get; set; }   

        /// <summary>
        /// Same two-digit format and parse rules as AdsAmend.MonthWornString.
        /// </summary>
        [XmlElement("MONTHWORN")]
        public string MonthWornString { get => MonthWorn.ToString("00"); set => MonthWorn = int.Parse(value); }

        [XmlElement("YEARWORN")]
        public int YearWorn { get; set; }
    }
}
