// Stands in for the framework's resources service (CodeWriter.resources): sprites found by name in the given atlases.
using UnityEngine;
using UnityEngine.U2D;

namespace CodeWriter.resources
{
    public class ResourcesService
    {
        readonly SpriteAtlas[] m_atlases;

        public ResourcesService(SpriteAtlas[] atlases)
        {
            m_atlases = atlases ?? new SpriteAtlas[0];
        }

        public Sprite LoadSprite(string name)
        {
            foreach (var atlas in m_atlases)
            {
                var sprite = atlas != null ? atlas.GetSprite(name) : null;
                if (sprite != null)
                    return sprite;
            }
            return null;
        }
    }
}
