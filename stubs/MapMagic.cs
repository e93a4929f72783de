// Stand-in for the terrain generator: generates nothing; the host's part says when a terrain is
// generated, and that raises OnGenerateCompleted.
using System;
using UnityEngine;

namespace MapMagic
{
    public class MapMagic
    {
        public static event Action<Terrain> OnGenerateCompleted;

        public static void Generated(Terrain terrain) => OnGenerateCompleted?.Invoke(terrain);
    }
}
