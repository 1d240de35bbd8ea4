// Stand-in for Unity's UnityEngine.Playables namespace: the game only imports it.
// A namespace with no type is not in the compiled assembly, so it holds one internal marker.
namespace UnityEngine.Playables { internal static class PlayablesMarker { } }
