// Namespaces the scene scripts import from the company's game framework (GameLogic, GameUtil, UI..., VLRes, NDUT) and
// from the game SDK (quadalia.MS, quadalia.Utility); no file in the tree uses a type of them.
namespace GameLogic { }
namespace GameUtil { }
namespace UI { }
namespace UI.NodeFuncPanelControl { }
namespace UI.ModuleUI.VideoRecord { }
namespace UI.ModuleUI.ScreenshotLogic { }
namespace VLRes { }
namespace NDUT { }
namespace quadalia.MS { }
namespace quadalia.Utility { }
