// Stand-in for DevExpress reporting: namespaces the reporting module imports that hold nothing it calls.
namespace DevExpress.Data { }
namespace DevExpress.DataAccess.ConnectionParameters { }
namespace DevExpress.Linq { }
namespace DevExpress.Printing.Core.Native { }
namespace DevExpress.Xpo { }
namespace DevExpress.XtraReports { }
namespace DevExpress.XtraReports.Design { }
namespace DevExpress.XtraReports.Native.ReportDesigner.DataSourceWizard { }
namespace DevExpress.XtraReports.Native.ReportDesigner.DataSourceWizard.Services { }
namespace DevExpress.XtraReports.Native.ServiceModel.DomainServices { }
namespace DevExpress.XtraReports.Service { }
namespace DevExpress.XtraReports.Services { }
namespace DevExpress.XtraReports.Web { }
namespace DevExpress.XtraReports.Web.ReportDesigner.DataAccess { }
namespace DevExpress.XtraReports.Web.ReportDesigner.Services { }
namespace DevExpress.XtraReports.Web.WebDocumentViewer { }
namespace DevExpress.XtraReports.Web.WebDocumentViewer.Native.Services { }
namespace DevExpress.XtraReports.Native.Services
{
    public static class PersistentReportingServiceKeys { }
}
