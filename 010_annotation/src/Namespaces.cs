// Namespaces 010's files import without using any of their types (the annotation service's POCOs, the e-book entities,
// 029's sqlData folder and two NDPluginsKit folders; no other part names them): declared here so the imports resolve.
namespace com.ndb.poco { }
namespace ndEBook.entity { }
namespace NDPluginsKit.Base { }
namespace NDPluginsKit.UIConst { }
namespace EBookConvertPlugin.sqlData { }
