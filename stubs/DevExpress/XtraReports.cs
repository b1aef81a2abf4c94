// Stand-in for DevExpress XtraReports: a report is its layout XML (bands, controls, parameters, subreport URLs) read and written back; no data is bound or printed, and the HTML and text exports give the report's DisplayName and the Text of its controls (subreports' included); PDF is not exported.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using DevExpress.Data.Browsing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraPrinting
{
    public class HtmlExportOptions
    {
        public bool EmbedImagesInHTML { get; set; }
        public bool InlineCss { get; set; }
    }
}

namespace DevExpress.XtraPrinting.Native.WebClientUIControl.DataContracts
{
    public class FieldListNode
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
}

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        internal XElement Element { get; set; }

        public string Name { get; set; }
        public object Value { get; set; }
        public bool MultiValue { get; set; }
    }

    public class ParameterCollection : Collection<Parameter> { }
}

namespace DevExpress.XtraReports.UI
{
    /// <summary>A control of the layout, backed by its element in the layout XML when it was loaded from one.</summary>
    public class XRControl
    {
        internal XElement Element { get; set; }
        internal List<XRControl> Children { get; } = new();

        public XRControl Parent { get; internal set; }

        public string Name
        {
            get => Element?.Attribute("Name")?.Value ?? name;
            set
            {
                name = value;
                Element?.SetAttributeValue("Name", value);
            }
        }
        private string name;

        public event EventHandler BeforePrint;
        public event EventHandler AfterPrint;

        /// <summary>The report (or detail report band) this control belongs to.</summary>
        public XtraReportBase Report
        {
            get
            {
                for (var control = Parent; control != null; control = control.Parent)
                    if (control is XtraReportBase report)
                        return report;
                return null;
            }
        }

        public XRControl FindControl(string name, bool ignoreCase)
        {
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return Descendants().FirstOrDefault(m => string.Equals(m.Name, name, comparison));
        }

        internal IEnumerable<XRControl> Descendants()
        {
            foreach (var child in Children)
            {
                yield return child;
                foreach (var descendant in child.Descendants())
                    yield return descendant;
            }
        }

        protected void OnBeforePrint() => BeforePrint?.Invoke(this, EventArgs.Empty);
        protected void OnAfterPrint() => AfterPrint?.Invoke(this, EventArgs.Empty);

        /// <summary>Builds the control tree under an element: its Bands and Controls items.</summary>
        internal void LoadChildren(XElement element)
        {
            Children.Clear();
            foreach (var container in element.Elements().Where(m => m.Name.LocalName is "Bands" or "Controls"))
            {
                foreach (var item in container.Elements())
                {
                    var control = Create(ShortTypeName(item.Attribute("ControlType")?.Value));
                    control.Element = item;
                    control.Parent = this;
                    control.LoadChildren(item);
                    Children.Add(control);
                }
            }
        }

        private static XRControl Create(string typeName) => typeName switch
        {
            nameof(DetailBand) => new DetailBand(),
            nameof(DetailReportBand) => new DetailReportBand(),
            nameof(XRSubreport) => new XRSubreport(),
            _ when typeName != null && typeName.EndsWith("Band", StringComparison.Ordinal) => new Band(),
            _ => new XRControl(),
        };

        /// <summary>"DevExpress.XtraReports.UI.XRSubreport, DevExpress…" and "XRSubreport" both give "XRSubreport".</summary>
        private static string ShortTypeName(string controlType)
            => controlType?.Split(',')[0].Split('.').Last().Trim();
    }

    public class Band : XRControl { }

    public class DetailBand : Band { }

    public class BandCollection : Collection<Band>
    {
        public Band GetBandByType(Type bandType) => this.FirstOrDefault(m => bandType.IsInstanceOfType(m));
    }

    public class XRSubreport : XRControl
    {
        private string reportSourceUrl;

        public string ReportSourceUrl
        {
            get => Element?.Attribute("ReportSourceUrl")?.Value ?? reportSourceUrl;
            set
            {
                reportSourceUrl = value;
                Element?.SetAttributeValue("ReportSourceUrl", value);
            }
        }

        public XtraReport ReportSource { get; set; }
    }

    public class XtraReportBase : Band
    {
        public object DataSource { get; set; }

        public string DataMember
        {
            get => Element?.Attribute("DataMember")?.Value ?? dataMember;
            set
            {
                dataMember = value;
                Element?.SetAttributeValue("DataMember", value);
            }
        }
        private string dataMember;

        /// <summary>Rows printed; nothing is printed here, so it stays 0.</summary>
        public int RowCount { get; protected set; }

        /// <summary>The row being printed; nothing is printed here.</summary>
        public object GetCurrentRow() => null;

        private DataContext DataContext { get; } = new();
    }

    public class DetailReportBand : XtraReportBase { }

    public class XtraReport : XtraReportBase, IDisposable
    {
        private const string ROOT = "XtraReportsLayoutSerializer";

        public XtraReport()
        {
            Element = new XElement(ROOT, new XAttribute("ControlType", "DevExpress.XtraReports.UI.XtraReport, DevExpress.XtraReports"));
        }

        public string DisplayName
        {
            get => Element.Attribute("DisplayName")?.Value;
            set => Element.SetAttributeValue("DisplayName", value);
        }

        public BandCollection Bands { get; } = new();

        public ParameterCollection Parameters { get; } = new();

        /// <summary>Data sources the layout keeps besides DataSource; layouts are not bound to data here, so it starts empty.</summary>
        public List<object> ComponentStorage { get; } = new();

        /// <summary>Reads a layout. Unreadable XML throws only when throwOnError is set; otherwise the report stays empty.</summary>
        public void LoadLayoutFromXml(Stream stream, bool throwOnError)
        {
            XElement root;
            try
            {
                root = XElement.Load(stream);
            }
            catch (Exception) when (!throwOnError)
            {
                return;
            }

            Element = root;
            LoadChildren(root);
            Bands.Clear();
            foreach (var band in Children.OfType<Band>())
                Bands.Add(band);

            Parameters.Clear();
            foreach (var item in root.Elements("Parameters").Elements())
            {
                Parameters.Add(new Parameter
                {
                    Element = item,
                    Name = item.Attribute("Name")?.Value,
                    Value = item.Attribute("ValueInfo")?.Value,
                    MultiValue = string.Equals(item.Attribute("MultiValue")?.Value, "true", StringComparison.OrdinalIgnoreCase),
                });
            }
        }

        public void SaveLayoutToXml(Stream stream) => Element.Save(stream);

        public IEnumerable<T> AllControls<T>() where T : XRControl => Descendants().OfType<T>().ToArray();

        /// <summary>Nothing is laid out here: the exports read the layout directly.</summary>
        public virtual void CreateDocument(bool buildForInstantPreview) { }

        /// <summary>A plain UTF-8 page: the DisplayName as its heading, then each control's Text as a paragraph.</summary>
        public Task ExportToHtmlAsync(Stream stream, HtmlExportOptions options, CancellationToken cancellationToken = default)
        {
            var body = string.Concat(Texts().Select(m => $"<p>{WebUtility.HtmlEncode(m)}</p>"));
            var title = WebUtility.HtmlEncode(DisplayName);
            var html = $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1>{body}</body></html>";
            return stream.WriteAsync(Encoding.UTF8.GetBytes(html), cancellationToken).AsTask();
        }

        /// <summary>UTF-8 lines: the DisplayName, then each control's Text.</summary>
        public Task ExportToTextAsync(Stream stream)
            => stream.WriteAsync(Encoding.UTF8.GetBytes(string.Join(Environment.NewLine, Texts().Prepend(DisplayName)) + Environment.NewLine)).AsTask();

        public Task ExportToPdfAsync(Stream stream) => throw NoEngine();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }

        /// <summary>The Text of the layout's controls in order, a loaded subreport's in its place.</summary>
        private IEnumerable<string> Texts() => Descendants().SelectMany(m => m is XRSubreport { ReportSource: { } source }
            ? source.Texts()
            : new[] { m.Element?.Attribute("Text")?.Value }).Where(m => !string.IsNullOrEmpty(m));

        private static NotSupportedException NoEngine() => new("Reports are not exported to PDF: no report engine is available.");
    }
}
