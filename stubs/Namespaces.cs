// Stand-ins for the engine's UI module and the tweening library: MyFuckingCam only names them.
namespace UnityEngine.UI { }
namespace DG.Tweening { }
