/*
 * Init builds a transparent canvas and its material. Drawing turns each screen point into canvas
 * pixels and stamps dots along the path from the previous point. EndDraw breaks that path between
 * strokes. Drawing needs Init to have run first.
 */
using UnityEngine;

// Paints round brush strokes into an in-memory canvas texture shown through canvasMat.
// The canvas covers canvasSize world units centred on the painter.
public class RenderTexturePainter : MonoBehaviour
{
    public Material canvasMat;
    public int canvasWidth = 256;
    public int canvasHeight = 256;
    public Vector2 canvasSize = new Vector2(4, 4);
    public Color brushColor = Color.white;
    public int brushRadius = 10;

    public bool isInited { get; private set; }

    private Texture2D _canvas;
    private bool _hasLast;
    private float _lastX, _lastY;

    void Start()
    {
        // Skipped when a caller has already called Init.
        if (!isInited)
            Init();
    }

    public void Init()
    {
        _canvas = new Texture2D(canvasWidth, canvasHeight);
        // A fresh Color array is all zero, so the canvas starts fully transparent.
        _canvas.SetPixels(new Color[canvasWidth * canvasHeight]);
        _canvas.Apply();
        canvasMat = new Material(Shader.Find("Sprites/Default"));
        canvasMat.mainTexture = _canvas;
        var render = GetComponent<Renderer>();
        if (render)
            render.sharedMaterial = canvasMat;
        isInited = true;
    }

    public void Drawing(Vector3 screenPos)
    {
        Vector3 local = Camera.main.ScreenToWorldPoint(screenPos) - transform.position;
        // Maps the painter's span to pixels: with canvasSize 4 and width 256, a point 1 unit right
        // of centre lands at (0.25 + 0.5) × 256 = 192.
        float x = (local.x / canvasSize.x + 0.5f) * _canvas.width;
        float y = (local.y / canvasSize.y + 0.5f) * _canvas.height;
        // Fills the gap from the last point so a fast stroke stays continuous.
        int steps = 1;
        if (_hasLast)
            steps += (int)(Mathf.Max(Mathf.Abs(x - _lastX), Mathf.Abs(y - _lastY)) / (brushRadius * 0.5f + 1));
        for (int i = 1; i <= steps; i++)
        {
            float t = (float)i / steps;
            Dot(_hasLast ? Mathf.Lerp(_lastX, x, t) : x, _hasLast ? Mathf.Lerp(_lastY, y, t) : y);
        }
        _lastX = x;
        _lastY = y;
        _hasLast = true;
        _canvas.Apply();
    }

    void Dot(float cx, float cy)
    {
        int r = brushRadius;
        for (int dy = -r; dy <= r; dy++)
        {
            for (int dx = -r; dx <= r; dx++)
            {
                int px = (int)cx + dx, py = (int)cy + dy;
                // Only pixels inside the circle and on the canvas are set, so strokes at the edge
                // are clipped.
                if (dx * dx + dy * dy <= r * r && px >= 0 && py >= 0 && px < _canvas.width && py < _canvas.height)
                    _canvas.SetPixel(px, py, brushColor);
            }
        }
    }

    public void EndDraw()
    {
        _hasLast = false;
    }

    public void ClearCanvas()
    {
        _canvas.SetPixels(new Color[_canvas.width * _canvas.height]);
        _canvas.Apply();
        _hasLast = false;
    }
}
