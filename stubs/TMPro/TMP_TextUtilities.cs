// Stand-in for TextMesh Pro's TMP_TextUtilities: hit tests of a point against a text's rectangle and
// its links, on the fixed-advance layout of TMP_Text. Written from the game's callers.
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        public static bool ScreenPointToWorldPointInRectangle(Transform transform, Vector2 screenPosition, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam != null ? cam.ScreenToWorldPoint(screenPosition) : (Vector3)screenPosition;
            worldPoint.z = transform.position.z;
            return true;
        }

        public static bool IsIntersectingRectTransform(RectTransform rectTransform, Vector3 position, Camera camera)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, position, camera);
        }

        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            RectTransform rt = text.rectTransform;
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, position, camera, out local);
            Rect r = rt.rect;
            // The layout starts at the rectangle's top-left corner.
            float x = local.x - r.xMin, y = local.y - r.yMax;
            TMP_TextInfo info = text.textInfo;
            for (int l = 0; l < info.linkCount; l++)
            {
                TMP_LinkInfo link = info.linkInfo[l];
                for (int c = link.linkTextfirstCharacterIndex; c < link.linkTextfirstCharacterIndex + link.linkTextLength; c++)
                {
                    TMP_CharacterInfo ch = info.characterInfo[c];
                    if (x >= ch.bottomLeft.x && x <= ch.topRight.x && y >= ch.bottomLeft.y && y <= ch.topRight.y) return l;
                }
            }
            return -1;
        }
    }
}
