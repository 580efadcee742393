// Namespaces that the DAL files import and that hold nothing the DAL uses.
namespace AccessModel { }
namespace DORSANEX.DB { }
namespace DPA.CommonLibrary.CommonLibraryComponent { }
namespace DPA.CommonLibraryModel { }
namespace DPA.CommonUtitlity { }
namespace DPA.ConnectionManager { }
namespace DPA.Helper { }
namespace DPA.Utility { }
namespace System.Windows.Forms { }
namespace WebsitePanel.EnterpriseServer { }
