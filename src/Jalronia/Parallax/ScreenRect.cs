/*
 * Computes the world-space rectangle that an orthographic camera sees, and can trace any
 * rectangle's outline with debug lines.
 */
using UnityEngine;


namespace Jalronia.Parallax
{
public class ScreenRect
{
    public Rect rect = new Rect();

    //Updates rect to the screen boundaries
    public void UpdateBoundary(Camera cam)
    {
        float cameraSize = cam.orthographicSize;
        float screenRatio = (float)Screen.width / Screen.height;

        // orthographicSize is half the view height, so the half-width is that times the aspect
        // ratio; for example, size 5 at 1920x1080 gives 8.89, which makes a 17.78 by 10 rect.
        float widthFig = cameraSize * screenRatio;

        rect.width = widthFig * 2;
        rect.height = cameraSize * 2;

        // Center is set after the size because the Rect center setter offsets by half the width
        // and height.
        rect.center = cam.transform.position;
    }

    public static void DrawBoundary(Rect rect, Color color)
    {
        // These are the top-left and bottom-right corners, and each is joined to both the min and
        // max corners.
        Vector2 halfNeg = new Vector2(rect.xMin, rect.yMax);
        Vector2 halfPos = new Vector2(rect.xMax, rect.yMin);

        Debug.DrawLine(rect.min, halfNeg, color);
        Debug.DrawLine(rect.max, halfNeg, color);

        Debug.DrawLine(rect.min, halfPos, color);
        Debug.DrawLine(rect.max, halfPos, color);
    }

}
}
