/*
 * Serializable pair of an artifact kind and a count, in the Core namespace.
 */
using System;

namespace Core
{
    [Serializable]
    public class Artifact
    {
        public ArtifactKind kind;
        public int count;
    }
}
