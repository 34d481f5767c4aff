/*
 * Builds a Unity mesh that draws _Text as textured quads taken from a dynamic Font, with optional
 * drop-shadow layers, outline copies and glow fans generated around each glyph. Initialize binds a
 * mesh to the MeshFilter on the same GameObject and triggers the first UpdateMesh. Update then
 * rebuilds every frame in the editor, and in play mode only when the text changes. UpdateMesh
 * clamps the detail settings, sizes the shared vertex, color, UV and triangle buffers, and writes
 * each character into a fixed-size vertex block. It then calls readjustText, which shifts every
 * block for anchor and line alignment and uploads the buffers to the mesh; GetSquareOffset
 * supplies square-shaped offsets when a square technique flag is set.
 */
using UnityEngine;

/// <summary>
/// With this attribute Start and Update also run in the editor, which is why Update rebuilds
/// continuously when not playing.
/// </summary>
[ExecuteInEditMode]
public class MyDynamicFont : MonoBehaviour
{
    public Font _Font;
    public string _Text = "Hello World";
    public Color _TextColor = Color.white;
    public float _LineSpacing = 1.0f;
    public int _MaxLines = 8;
    /// <summary>
    /// Selects the horizontal shift of each line in readjustText and, together with _Anchor, the
    /// block offset chosen in GetAnchorOffset.
    /// </summary>
    public TextAlignment _Alignment;
    public TextAnchor _Anchor;
    /// <summary>
    /// Added to every character's advance, so it also counts toward each line's width used for
    /// alignment.
    /// </summary>
    public float _KerningOffset = 0.0f;

    /// <summary>
    /// Distance each outline copy is pushed from the glyph: a radius, or with
    /// _StrokeSquareTechnique the half side of a square.
    /// </summary>
    public float _OutlineWidth = 0.01f;
    public Color _OutlineColor = Color.black;
    /// <summary>
    /// Number of outline copies per character, clamped to 0..64 in UpdateMesh; each copy adds 4
    /// vertices and 6 triangle indices.
    /// </summary>
    public int _OutlineDetail = 12;

    public Color _DropShadowColor = Color.black;

    /// <summary>
    /// Number of stacked drop-shadow layers, clamped to 0..64; 0 produces no shadow geometry, and
    /// each layer adds 4 vertices and 6 triangle indices.
    /// </summary>
    public int _DropShadowDetail = 0;
    /// <summary>
    /// Multiplier on glyph size for shadow layers; 1 leaves them exactly glyph-sized.
    /// </summary>
    public float _DropShadowScale = 1.0f;
    /// <summary>
    /// Full offset reached by the last shadow layer; earlier layers take equal fractions of it.
    /// </summary>
    public Vector3 _DropShadowOffset = new Vector3(0.1f, -0.1f, 0.1f);

    /// <summary>
    /// Distance of each glow copy from the glyph, used the same way as _OutlineWidth.
    /// </summary>
    public float _GlowSize = 1.5f;
    /// <summary>
    /// _GlowColor goes to the center vertices of each glow group, _GlowColorOuter to its edge
    /// corners.
    /// </summary>
    public Color _GlowColor = Color.white;
    public Color _GlowColorOuter = Color.white;

    /// <summary>
    /// Text seen at the previous Update; in play mode a rebuild happens only when _Text differs
    /// from it.
    /// </summary>
    private string _OldText = string.Empty;

    private MeshFilter _MeshFilter;
    private Mesh _Mesh;

    /// <summary>
    /// Buffers kept across rebuilds and reallocated only when the required vertex count changes;
    /// the four per-vertex arrays always share one length.
    /// </summary>
    private Vector3[] vertices = new Vector3[0];
    private Color[] colors = new Color[0];
    private Vector2[] uvs = new Vector2[0];
    private Vector2[] uvs2 = new Vector2[0];
    private int[] triangles = new int[0];
    /// <summary>
    /// Per-line character counts and summed advances, indexed by line and resized to _MaxLines in
    /// UpdateMesh.
    /// </summary>
    private int[] charactersPerLine = new int[32];
    private float[] totalWidth = new float[32];

    /// <summary>
    /// When set, outline offsets follow a square instead of a circle and _OutlineDetail is rounded
    /// down to a multiple of 4.
    /// </summary>
    public bool _StrokeSquareTechnique = false;
    public bool _GlowSquareTechnique = false;
    /// <summary>
    /// Number of glow copies per character, clamped to 0..64; each adds 8 vertices and 12 triangle
    /// indices.
    /// </summary>
    public int _GlowDetail = 0;

    /// <summary>
    /// Set once Initialize has bound a mesh; until then UpdateMesh redirects to Initialize.
    /// </summary>
    private bool _Initialized = false;

    /// <summary>
    /// Empty mesh used when there is no shared mesh on the MeshFilter to copy.
    /// </summary>
    private static Mesh CreateBlankMesh()
    {
        var mesh = new Mesh();
        mesh.vertices = new Vector3[0];
        mesh.triangles = new int[0];
        mesh.uv = new Vector2[0];
        return mesh;
    }

    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Binds _Mesh to the MeshFilter on the same GameObject, which must exist because it is
    /// dereferenced without a check. If either reference is already set it returns without setting
    /// _Initialized. _Initialized is set before UpdateMesh runs, so UpdateMesh's guard does not
    /// call back into this method.
    /// </summary>
    private void Initialize()
    {
        if (_Initialized)
        {
            return;
        }

        if (_Mesh != null || _MeshFilter != null)
        {
            return;
        }

        _MeshFilter = gameObject.GetComponent<MeshFilter>();

        if (!Application.isPlaying)
        {
            // In edit mode the current shared mesh is destroyed and replaced by a copy or a blank
            // mesh.
            DestroyImmediate(_MeshFilter.sharedMesh);

            if (_MeshFilter.sharedMesh != null)
            {
                _MeshFilter.mesh = _Mesh = Instantiate(_MeshFilter.sharedMesh) as Mesh;
            }
            else
            {
                _MeshFilter.mesh = _Mesh = CreateBlankMesh();
            }
        }
        else
        {
            // MeshFilter.mesh gives this renderer its own mesh instance, so later edits do not
            // change the shared mesh asset.
            _Mesh = _MeshFilter.mesh;
        }

        _Initialized = true;

        UpdateMesh();
    }

    /// <summary>
    /// _OldText is stored after UpdateMesh, which may have rewritten escaped line breaks in _Text,
    /// so the next frame compares against the rewritten form.
    /// </summary>
    private void Update()
    {
        if (_OldText != _Text || !Application.isPlaying)
        {
            // The transform position is saved here and written back after the rebuild.
            Vector3 origin = this.transform.position;
            UpdateMesh();
            this.transform.position = origin;
        }

        _OldText = _Text;
    }

    /// <summary>
    /// Maps an angle to the point where a ray at that angle meets a square of half side pOffset
    /// around the origin. When |tan| is at most about 1 the ray meets a vertical side, so x is
    /// ±pOffset and y is ±tan·pOffset. Otherwise it meets a horizontal side, so y is ±pOffset and x
    /// is ±pOffset/tan. Signs come from cos and sin. Example: 30° gives tan≈0.577 and (pOffset,
    /// 0.577·pOffset); -45° gives (pOffset, -pOffset).
    /// </summary>
    Vector3 GetSquareOffset(float pAngle, float pOffset)
    {
        // Clamping keeps tan finite near ±90°, where 1/tan then gives about 0.001·pOffset for x.
        float tan = Mathf.Clamp(Mathf.Abs(Mathf.Tan(pAngle)), -1000.0f, 1000.0f);

        Vector3 offSet = Vector3.zero;
        if (tan <= 1.01f)
        {
            if (Mathf.Cos(pAngle) >= 0.0f)
            {
                if (Mathf.Sin(pAngle) > 0.0f)
                {
                    offSet = new Vector3(pOffset, tan * pOffset, 0.0f);
                }
                else
                {
                    offSet = new Vector3(pOffset, -tan * pOffset, 0.0f);
                }
            }
            else
            {
                if (Mathf.Sin(pAngle) > 0.0f)
                {
                    offSet = new Vector3(-pOffset, tan * pOffset, 0.0f);
                }
                else
                {
                    offSet = new Vector3(-pOffset, -tan * pOffset, 0.0f);
                }
            }
        }
        else
        {
            if (Mathf.Cos(pAngle) >= 0.0f)
            {
                if (Mathf.Sin(pAngle) > 0.0f)
                {
                    offSet = new Vector3((1.0f / tan) * pOffset, pOffset, 0.0f);
                }
                else
                {
                    offSet = new Vector3((1.0f / tan) * pOffset, -pOffset, 0.0f);
                }
            }
            else
            {
                if (Mathf.Sin(pAngle) > 0.0f)
                {
                    offSet = new Vector3((-1.0f / tan) * pOffset, pOffset, 0.0f);
                }
                else
                {
                    offSet = new Vector3((-1.0f / tan) * pOffset, -pOffset, 0.0f);
                }
            }
        }

        return offSet;
    }

    /// <summary>
    /// Each character owns a block of totalVerticesPerCharacter vertices: 4 for the glyph quad,
    /// then the shadow quads, then the outline quads, then the glow groups of 8. Newline and
    /// unknown characters still fill their block, using clear colors. As a result, block n always
    /// belongs to character n, which readjustText relies on when it walks lines.
    /// </summary>
    public void UpdateMesh()
    {
        if (!_Initialized)
        {
            Initialize();
            return;
        }

        // The two characters backslash and n in _Text are rewritten into this marker, which then
        // acts as the line break; a § typed directly breaks lines the same way.
        char kNewLine = '§';
        _Text = _Text.Replace("\\n", kNewLine.ToString());

        // All detail counts are clamped to 0..64, and _MaxLines to 1..64, before any buffer size
        // is computed from them.
        if (_OutlineDetail < 0)
        {
            _OutlineDetail = 0;
        }
        else if (_OutlineDetail > 64)
        {
            _OutlineDetail = 64;
        }
        // Outlines start at -45° and step 360/detail degrees, so with a multiple of 4 every
        // detail/4 steps add exactly 90° and each square corner gets a sample. Example: 14 becomes
        // 12, a step of 30°, hitting -45°, 45°, 135° and 225°.
        if (_StrokeSquareTechnique)
        {
            _OutlineDetail = _OutlineDetail - _OutlineDetail % 4;
        }

        if (_DropShadowDetail < 0)
        {
            _DropShadowDetail = 0;
        }
        else if (_DropShadowDetail > 64)
        {
            _DropShadowDetail = 64;
        }

        if (_GlowDetail < 0)
        {
            _GlowDetail = 0;
        }
        else if (_GlowDetail > 64)
        {
            _GlowDetail = 64;
        }
        if (_GlowSquareTechnique)
        {
            _GlowDetail = _GlowDetail - _GlowDetail % 4;
        }

        if (_MaxLines < 1)
        {
            _MaxLines = 1;
        }
        else if (_MaxLines > 64)
        {
            _MaxLines = 64;
        }

        Vector3 offsets = Vector3.zero;

        // Worked count: with _OutlineDetail 12 and no shadow or glow, each character takes 4 + 48
        // = 52 vertices, so "Hi" needs 104 vertices and 156 triangle indices (6 + 72 per
        // character).
        int dropShadowVertices = _DropShadowDetail * 4;
        int glowVertices = _GlowDetail * 8;
        int outlineVertices = _OutlineDetail * 4;
        int totalVerticesPerCharacter = 4 + outlineVertices + dropShadowVertices + glowVertices;
        // One block per character plus a further glowVertices per character; the triangle array
        // then gets 1.5 indices per vertex.
        int verticesLength = _Text.Length * totalVerticesPerCharacter + (_Text.Length * glowVertices);

        if (verticesLength != vertices.Length)
        {
            vertices = new Vector3[verticesLength];

            colors = new Color[vertices.Length];
            uvs = new Vector2[vertices.Length];
            uvs2 = new Vector2[vertices.Length];

            triangles = new int[vertices.Length * 3 / 2];
        }

        // Every vertex gets (100,100) in the second UV set; only glyph quads are later overwritten
        // with unit-square corners, so all copies keep this value.
        for (int i = 0; i < uvs2.Length; i++)
        {
            uvs2[i] = Vector2.one * 100.0f;
        }

        if (charactersPerLine.Length != _MaxLines)
        {
            charactersPerLine = new int[_MaxLines];
            totalWidth = new float[_MaxLines];
        }

        // The line counters are cleared on every rebuild because the arrays are kept between
        // calls.
        for (int i = 0; i < _MaxLines; i++)
        {
            charactersPerLine[i] = 0;
            totalWidth[i] = 0.0f;
        }

        int currentLine = 0;
        // Depth given to outline and glow vertices; the glyph quad stays at z 0.
        float offsetZ = 0.1f;
        float glowOffsetZ = 0.1f;

        // Offset within a character block where the glow groups begin.
        int glowStartIndex = outlineVertices + dropShadowVertices + 4; //start- origin vertex, outline, dropShadow
        // Number of triangle indices used by all procedural geometry of all characters; glyph
        // triangles are stored after them.
        int totalProcedural = (_OutlineDetail * 6 + (_DropShadowDetail * 6) + (_GlowDetail * 12)) * _Text.Length;
        for (int characterIndex = 0; characterIndex < _Text.Length; characterIndex++)
        {
            // First vertex of this character's block; index is reused below for each sub-quad.
            int memIndex = totalVerticesPerCharacter * characterIndex;
            int index = 0;

            // Determine whether this character should show
            bool newLineChar = false;
            if (_Text[characterIndex] == kNewLine)
            {
                newLineChar = true;
                // Lines past _MaxLines are counted in the last line.
                if (currentLine < _MaxLines - 1)
                {
                    currentLine++;
                }
                // The pen moves down and back to x 0 even when currentLine is capped, so surplus
                // lines still stack lower in the mesh.
                offsets.y -= _LineSpacing;
                offsets.x = 0.0f;
            }

            CharacterInfo characterInfo;
            bool ValidChar = true;
            // A newline marker is not reported as missing; any other character missing from the
            // font gets clear vertices but still advances the pen by characterInfo.width.
            if (!_Font.GetCharacterInfo(_Text[characterIndex], out characterInfo)
                && _Text[characterIndex] != kNewLine)
            {
                ValidChar = false;
                Debug.LogWarning("char " + _Text[characterIndex] + " not found");
            }

            Rect vert = characterInfo.vert;
            Rect uv = characterInfo.uv;

            Vector3 currentOffset = Vector3.zero;
            // Pen-relative top-left corner of the glyph, taken from the font's vertex rectangle.
            Vector3 offset = new Vector3(vert.x, vert.yMax, 0.0f);

            int glowCounterIndex = 0;
            // Colors follow the block ranges: 0..3 glyph, then shadow, then outline, then glow
            // from glowStartIndex. glowCounterIndex cycles 0..7 so that in each glow group the
            // first 4 vertices (edge corners) take _GlowColorOuter and the last 4 (center points)
            // take _GlowColor.
            for (int vertIndex = 0; vertIndex < totalVerticesPerCharacter; vertIndex++)
            {
                if (newLineChar || !ValidChar)
                {
                    colors[memIndex + vertIndex] = Color.clear;
                }
                else
                {
                    if (vertIndex < 4) // Text vertex color start
                    {
                        colors[memIndex + vertIndex] = _TextColor;
                    } // Text vertex color end
                    else if (vertIndex < dropShadowVertices + 4) // DropShadow vertex color start
                    {
                        colors[memIndex + vertIndex] = _DropShadowColor;
                    } // DropShadow vertex color end
                    else if (vertIndex >= glowStartIndex) // Glow vertex color start
                    {
                        colors[memIndex + vertIndex] = _GlowColor;
                        if (glowCounterIndex < 4)
                        {
                            colors[memIndex + vertIndex] = _GlowColorOuter;
                        }
                        glowCounterIndex++;
                        if (glowCounterIndex >= 8)
                        {
                            glowCounterIndex = 0;
                        }
                    } // Glow vertex color end
                    else // Outline vertex color start
                    {
                        colors[memIndex + vertIndex] = _OutlineColor;
                    }// Outline vertex color end
                }
            }

            //Generate base Quad
            vertices[memIndex] = (offsets + offset); //Top left
            vertices[memIndex + 1] = (offsets + new Vector3(0.0f, -vert.height, 0.0f) + offset); //Bottom left
            vertices[memIndex + 2] = (offsets + new Vector3(vert.width, -vert.height, 0.0f) + offset); //Bottom right
            vertices[memIndex + 3] = (offsets + new Vector3(vert.width, 0.0f, 0.0f) + offset); //Top right

            //Generate DropShadow procedural quads (for efficiency we aren't generating a vertecy array if drop shadows are disabled)
            Vector3 dropShadowStep = _DropShadowOffset / _DropShadowDetail;
            // Layer k sits at k·dropShadowStep, so the last layer reaches _DropShadowOffset.
            // Example: 4 layers with (0.1,-0.1,0.1) land at 0.025, 0.05, 0.075 and 0.1 along each
            // axis. With detail 0 the loop never runs and the step is unused.
            Vector3 totalDropShadowOffset = Vector3.zero;
            // Per-side growth from _DropShadowScale: width 0.5 with scale 1.2 gives x 0.1, so left
            // corners move 0.1 left and right corners 0.1 right. Top corners shift by -y and
            // bottom corners by +y.
            Vector2 dropShadowScale = new Vector2(vert.width * (-1.0f + _DropShadowScale), Mathf.Abs(vert.height) * (-1.0f + _DropShadowScale));
            for (int dropShadowIndex = 0; dropShadowIndex < _DropShadowDetail; dropShadowIndex++)
            {
                totalDropShadowOffset += dropShadowStep;

                index = dropShadowIndex * 4 + memIndex;
                currentOffset = (offsets + offset + totalDropShadowOffset);

                vertices[4 + index] = currentOffset + new Vector3(-dropShadowScale.x, -dropShadowScale.y, 0.0f); //Top left
                vertices[5 + index] = currentOffset + new Vector3(0.0f, -vert.height, 0.0f) + new Vector3(-dropShadowScale.x, dropShadowScale.y, 0.0f); //Bottom left
                vertices[6 + index] = currentOffset + new Vector3(vert.width, -vert.height, 0.0f) + new Vector3(dropShadowScale.x, dropShadowScale.y, 0.0f); //Bottom right
                vertices[7 + index] = currentOffset + new Vector3(vert.width, 0.0f, 0.0f) + new Vector3(dropShadowScale.x, -dropShadowScale.y, 0.0f); //Top right
            }
            // Shadow layers were placed before this line, so they keep z 0 plus the z of their own
            // offset; outline quads get offsetZ.
            offset.z = offsetZ;

            // Generate Outline quads
            float increment;
            Vector3 angleOffset;

            float angle = -45.0f * Mathf.Deg2Rad;
            // Outline copies are spread evenly around the glyph starting at -45°; for example, 8
            // copies step 45°.
            increment = (360.0f / _OutlineDetail) * Mathf.Deg2Rad;

            angleOffset = Vector3.zero;
            for (int i = 0; i < _OutlineDetail; i++)
            {
                if (!_StrokeSquareTechnique)
                {
                    angleOffset = new Vector3(Mathf.Cos(angle) * _OutlineWidth, Mathf.Sin(angle) * _OutlineWidth, 0.0f);
                }
                else
                {
                    angleOffset = GetSquareOffset(angle, _OutlineWidth);
                }
                // Outline quads come after the shadow quads in the block, hence the
                // dropShadowVertices term.
                index = (i * 4) + memIndex + dropShadowVertices;
                currentOffset = (offsets + offset + angleOffset);
                vertices[4 + index] = currentOffset; //Top left
                vertices[5 + index] = (currentOffset + new Vector3(0.0f, -vert.height, 0.0f)); //Bottom left
                vertices[6 + index] = (currentOffset + new Vector3(vert.width, -vert.height, 0.0f)); //Bottom right
                vertices[7 + index] = (currentOffset + new Vector3(vert.width, 0.0f, 0.0f)); //Top right

                angle += increment;
            }
            offset.z = glowOffsetZ;

            //Generate Glow procedural quads (for efficiency we aren't generating a vertecy array if glow is disabled)
            angle = -45.0f * Mathf.Deg2Rad;
            // Glow copies use the same angular spacing as outlines. Each group has 4 corners of an
            // offset quad and 4 vertices all placed at that quad's center. The glow triangles
            // below join each edge to a center vertex, so color runs from _GlowColorOuter at the
            // edges to _GlowColor in the middle.
            increment = (360.0f / _GlowDetail) * Mathf.Deg2Rad;
            for (int glowIndex = 0; glowIndex < _GlowDetail; glowIndex++)
            {
                if (!_GlowSquareTechnique)
                {
                    angleOffset = new Vector3((Mathf.Cos(angle) * _GlowSize),
                                              (Mathf.Sin(angle) * _GlowSize),
                                              0.0f);
                }
                else
                {
                    angleOffset = GetSquareOffset(angle, _GlowSize);
                }
                // Glow groups are 8 vertices apart and begin at glowStartIndex within the block.
                index = (glowIndex * 8) + memIndex + glowStartIndex;
                currentOffset = (offsets + offset + angleOffset);

                vertices[index] = currentOffset; //First image Top left
                vertices[1 + index] = (currentOffset + new Vector3(0.0f, -vert.height, 0.0f)); //First image Bottom left
                vertices[2 + index] = (currentOffset + new Vector3(vert.width, -vert.height, 0.0f)); //First image Bottom right
                vertices[3 + index] = (currentOffset + new Vector3(vert.width, 0.0f, 0.0f)); //First image Top right

                vertices[4 + index] = (currentOffset + new Vector3(vert.width * 0.5f, -vert.height * 0.5f, 0.0f));  //Second image Top left
                vertices[5 + index] = (currentOffset + new Vector3(vert.width * 0.5f, -vert.height * 0.5f, 0.0f));  //Second image Bottom left
                vertices[6 + index] = (currentOffset + new Vector3(vert.width * 0.5f, -vert.height * 0.5f, 0.0f));  //Second image Bottom right
                vertices[7 + index] = (currentOffset + new Vector3(vert.width * 0.5f, -vert.height * 0.5f, 0.0f));  //Second image Top right

                angle += increment;
            }

            // The four corners of the glyph's atlas rectangle plus its center; glyph, copies and
            // glow centers all sample from these.
            Vector2 uvIni = new Vector2(uv.x, uv.y + uv.height);
            Vector2 uvFw = new Vector2(uv.x, uv.y);
            Vector2 uvFh = new Vector2(uv.x + uv.width, uv.y);
            Vector2 uvFinal = new Vector2(uv.x + uv.width, uv.y + uv.height);
            Vector2 uvHalf = new Vector2(uv.x + uv.width * 0.5f, uv.y + uv.height * 0.5f);

            // Flipped glyphs swap the atlas corners given to vertices 1 and 3 relative to the
            // unflipped case, which transposes the texture across the quad; every copy uses the
            // same mapping as its glyph.
            if (characterInfo.flipped)
            {
                uvs[memIndex + 3] = uvIni; //Top left
                uvs[memIndex] = uvFw; //Bottom left
                uvs[memIndex + 1] = uvFh; //Bottom right
                uvs[memIndex + 2] = uvFinal; //Top right

                // Glyph quad corners get unit-square coordinates in the second UV set in both
                // branches.
                uvs2[memIndex] = new Vector2(0.0f, 0.0f);
                uvs2[memIndex + 1] = new Vector2(0.0f, 1.0f);
                uvs2[memIndex + 2] = new Vector2(1.0f, 1.0f);
                uvs2[memIndex + 3] = new Vector2(1.0f, 0.0f);

                for (int i = 0; i < _OutlineDetail; i++)
                {
                    index = (i * 4) + dropShadowVertices + memIndex;

                    //Outline procedural quads
                    uvs[7 + index] = uvIni; //Top left
                    uvs[4 + index] = uvFw; //Bottom left
                    uvs[5 + index] = uvFh; //Bottom right
                    uvs[6 + index] = uvFinal; //Top right
                }

                for (int i = 0; i < _DropShadowDetail; i++)
                {
                    index = (i * 4) + memIndex;
                    uvs[7 + index] = uvIni; //Top left
                    uvs[4 + index] = uvFw; //Bottom left
                    uvs[5 + index] = uvFh; //Bottom right
                    uvs[6 + index] = uvFinal; //Top right
                }

                for (int i = 0; i < _GlowDetail; i++)
                {
                    // Glow center vertices all sample the middle of the glyph's atlas rectangle.
                    index = (i * 8) + memIndex + glowStartIndex;

                    //Glow procedural quads
                    uvs[3 + index] = uvIni; //Top left
                    uvs[0 + index] = uvFw; //Bottom left
                    uvs[1 + index] = uvFh; //Bottom right
                    uvs[2 + index] = uvFinal; //Top right

                    uvs[4 + index] = uvHalf; //Top left
                    uvs[5 + index] = uvHalf; //Bottom left
                    uvs[6 + index] = uvHalf; //Bottom right
                    uvs[7 + index] = uvHalf; //Top right
                }
            }
            else
            {
                // Set uvs
                uvs[memIndex + 0] = uvFw; //Top left							
                uvs[memIndex + 1] = uvIni; //Bottom left						
                uvs[memIndex + 2] = uvFinal; //Bottom right						
                uvs[memIndex + 3] = uvFh; //Top right

                uvs2[memIndex] = new Vector2(0.0f, 0.0f);
                uvs2[memIndex + 1] = new Vector2(0.0f, 1.0f);
                uvs2[memIndex + 2] = new Vector2(1.0f, 1.0f);
                uvs2[memIndex + 3] = new Vector2(1.0f, 0.0f);

                for (int i = 0; i < _OutlineDetail; i++)
                {
                    index = (i * 4) + dropShadowVertices + memIndex;

                    //Outline procedural quads
                    uvs[4 + index] = uvFw; //Top left
                    uvs[5 + index] = uvIni; //Bottom left
                    uvs[6 + index] = uvFinal; //Bottom right
                    uvs[7 + index] = uvFh; //Top right
                }

                for (int i = 0; i < _DropShadowDetail; i++)
                {
                    index = (i * 4) + memIndex;

                    uvs[4 + index] = uvFw; //Top left
                    uvs[5 + index] = uvIni; //Bottom left
                    uvs[6 + index] = uvFinal; //Bottom right
                    uvs[7 + index] = uvFh; //Top right
                }

                for (int i = 0; i < _GlowDetail; i++)
                {
                    index = (i * 8) + memIndex + glowStartIndex;

                    //Glow procedural quads
                    uvs[0 + index] = uvFw; //Top left
                    uvs[1 + index] = uvIni; //Bottom left
                    uvs[2 + index] = uvFinal; //Bottom right
                    uvs[3 + index] = uvFh; //Top right

                    uvs[4 + index] = uvHalf; //Top left
                    uvs[5 + index] = uvHalf; //Bottom left
                    uvs[6 + index] = uvHalf; //Bottom right
                    uvs[7 + index] = uvHalf; //Top right
                }
            }

            // Index buffer order is all shadow triangles, then all glow, then all outline, and
            // finally the glyph quads. Example with 2 characters and one shadow layer only:
            // shadows use 0..11 and glyphs start at 12 and 18.
            int trianglesIndex = characterIndex * 6 + totalProcedural;
            // Set Text Triangles

            triangles[trianglesIndex] = memIndex;
            triangles[trianglesIndex + 1] = memIndex + 1;
            triangles[trianglesIndex + 2] = memIndex + 2;
            triangles[trianglesIndex + 3] = memIndex;
            triangles[trianglesIndex + 4] = memIndex + 2;
            triangles[trianglesIndex + 5] = memIndex + 3;

            int i3;
            // Shadow triangles for character c start at c·6·_DropShadowDetail.
            trianglesIndex = characterIndex * 6 * _DropShadowDetail;
            // Set DropShadow Triangles
            for (int dropShadowIndex = 0; dropShadowIndex < _DropShadowDetail; dropShadowIndex++)
            {
                i3 = (dropShadowIndex * 6) + trianglesIndex;
                index = (dropShadowIndex * 4) + memIndex; //First Vert index

                triangles[i3] = 4 + index;
                triangles[1 + i3] = 5 + index;
                triangles[2 + i3] = 6 + index;
                triangles[3 + i3] = 4 + index;
                triangles[4 + i3] = 6 + index;
                triangles[5 + i3] = 7 + index;
            }
            // Set Outline Triangles
            i3 = _Text.Length * _DropShadowDetail * 6 + (characterIndex * _OutlineDetail * 6) + (_GlowDetail * 12 * _Text.Length);

            // Outline triangles start after every shadow and glow index, offset by
            // c·_OutlineDetail·6 for character c.
            for (int i = 0; i < _OutlineDetail; i++)
            {
                index = (i * 4) + dropShadowVertices + memIndex;
                triangles[i3] = 4 + index;
                triangles[i3 + 1] = 5 + index;
                triangles[i3 + 2] = 6 + index;
                triangles[i3 + 3] = 4 + index;
                triangles[i3 + 4] = 6 + index;
                triangles[i3 + 5] = 7 + index;
                i3 += 6;
            }
            // Set Glow Triangles
            i3 = _Text.Length * _DropShadowDetail * 6 + (12 * _GlowDetail) * characterIndex;
            // Glow triangles start after every shadow index at 12·_GlowDetail per character. The
            // four triangles (0,1,4), (1,2,5), (2,3,6) and (3,0,7) each join one quad edge to a
            // center vertex.
            for (int i = 0; i < _GlowDetail; i++)
            {
                index = (i * 8) + glowStartIndex + memIndex;
                triangles[i3] = index;
                triangles[i3 + 1] = 1 + index;
                triangles[i3 + 2] = 4 + index;
                triangles[i3 + 3] = 1 + index;
                triangles[i3 + 4] = 2 + index;
                triangles[i3 + 5] = 5 + index;
                triangles[i3 + 6] = 2 + index;
                triangles[i3 + 7] = 3 + index;
                triangles[i3 + 8] = 6 + index;
                triangles[i3 + 9] = 3 + index;
                triangles[i3 + 10] = index;
                triangles[i3 + 11] = 7 + index;
                i3 += 12;
            }

            // A newline marker is counted on the line it starts, so readjustText moves its block
            // with that line; its advance is skipped.
            charactersPerLine[currentLine]++;
            if (!newLineChar)
            {
                offsets.x += characterInfo.width + _KerningOffset;

                totalWidth[currentLine] += characterInfo.width + _KerningOffset;
            }
        }

        readjustText();
    }

    /// <summary>
    /// Walks lines in order and consumes charactersPerLine[line] blocks for each line, which
    /// matches the order in which UpdateMesh assigned characters to lines. Each block is moved by
    /// the anchor offset plus its line's alignment shift, and then all buffers are copied into the
    /// mesh.
    /// </summary>
    private void readjustText()
    {
        float totalLongestWidth = 0.0f;
        float totalHeight = 0.0f;
        Vector2 anchorOffset = Vector2.zero;

        // Count used charactersPerLine len.
        int numLines = 0;
        // numLines ends as one past the last line holding any character, so trailing empty lines
        // add no height; the loop also finds the widest line.
        for (int lineIndex = 0; lineIndex < charactersPerLine.Length; lineIndex++)
        {
            if (totalWidth[lineIndex] > totalLongestWidth)
            {
                totalLongestWidth = totalWidth[lineIndex];
            }

            totalHeight += _LineSpacing;

            if (charactersPerLine[lineIndex] > 0)
            {
                numLines = lineIndex + 1;
            }
        }
        // Example: three used lines at spacing 1 give a height of 3. Lower anchors then add 3 to y
        // and middle anchors add 1.5, since lines run downward from y 0.
        totalHeight = numLines * _LineSpacing;

        // Get Offset to apply to each called line
        anchorOffset = GetAnchorOffset(totalLongestWidth, totalHeight, numLines);

        int memIndex = 0;

        for (int lineIndex = 0; lineIndex < charactersPerLine.Length; lineIndex++)
        {
            // Center moves a line left by half its width and Right by its full width, so
            // right-aligned lines end at x 0; Left leaves the line starting at x 0.
            float alignment = 0.0f;
            switch (_Alignment)
            {
                case TextAlignment.Center:
                    alignment = -totalWidth[lineIndex] * 0.5f;
                    break;

                case TextAlignment.Right:
                    alignment = -totalWidth[lineIndex];
                    break;
            }

            for (int charactersInLineIndex = 0; charactersInLineIndex < charactersPerLine[lineIndex]; charactersInLineIndex++)
            {
                // This stride equals totalVerticesPerCharacter in UpdateMesh, so memIndex stays on
                // block boundaries.
                for (int i = 0; i < (4 + _OutlineDetail * 4 + _DropShadowDetail * 4 + 8 * _GlowDetail); i++)
                {
                    vertices[i + memIndex] += new Vector3(anchorOffset.x + alignment, anchorOffset.y, 0.0f);
                }
                memIndex += (4 + _OutlineDetail * 4 + _DropShadowDetail * 4 + 8 * _GlowDetail);
            }
        }

        // A new mesh is created if the reference has become null, copying the shared mesh when one
        // exists.
        if (_Mesh == null)
        {
            if (_MeshFilter.sharedMesh != null)
            {
                _MeshFilter.mesh = _Mesh = Instantiate(_MeshFilter.sharedMesh) as Mesh;
            }
            else
            {
                _MeshFilter.mesh = _Mesh = CreateBlankMesh();
            }
        }

        // Clearing first lets the new vertex array be shorter than what the old indices
        // referenced; triangles are assigned after vertices so they index the new array.
        _Mesh.Clear();

        _Mesh.vertices = vertices;
        _Mesh.triangles = triangles;
        _Mesh.colors = colors;
        _Mesh.uv = uvs;
        _Mesh.uv1 = uvs2;

        _Mesh.RecalculateNormals();
        _Mesh.RecalculateBounds();
    }

    /// <summary>
    /// Returns the shift that puts the text block at the requested anchor, given where alignment
    /// already placed lines. Left-aligned lines span 0..W, centered ones -W/2..W/2 and
    /// right-aligned ones -W..0. For example, UpperLeft adds 0, W/2 or W to bring the left edge to
    /// x 0. Lower anchors raise by the full height and middle anchors by half of it; the final zero
    /// is returned only for values outside the listed enum members.
    /// </summary>
    private Vector2 GetAnchorOffset(float pMaxWidth, float pTotalHeight, int pNumLines)
    {
        switch (_Anchor)
        {
            case TextAnchor.LowerCenter:
                switch (_Alignment)
                {
                    case TextAlignment.Center:
                        return new Vector2(0.0f, pTotalHeight);
                    case TextAlignment.Left:
                        return new Vector2(-pMaxWidth * 0.5f, pTotalHeight);
                    case TextAlignment.Right:
                        return new Vector2(pMaxWidth * 0.5f, pTotalHeight);
                }
                break;
            case TextAnchor.LowerLeft:
                switch (_Alignment)
                {
                    case TextAlignment.Center:
                        return new Vector2(pMaxWidth * 0.5f, pTotalHeight);
                    case TextAlignment.Left:
                        return new Vector2(0.0f, pTotalHeight);
                    case TextAlignment.Right:
                        return new Vector2(pMaxWidth, pTotalHeight);
                }
                break;
            case TextAnchor.LowerRight:
                switch (_Alignment)
                {
                    case TextAlignment.Center:
                        return new Vector2(-pMaxWidth * 0.5f, pTotalHeight);
                    case TextAlignment.Left:
                        return new Vector2(-pMaxWidth, pTotalHeight);
                    case TextAlignment.Right:
                        return new Vector2(0.0f, pTotalHeight);
                }
                break;
            case TextAnchor.MiddleCenter:
                switch (_Alignment)
                {
                    case TextAlignment.Center:
                        return new Vector2(0.0f, pTotalHeight * 0.5f);
                    case TextAlignment.Left:
                        return new Vector2(-pMaxWidth * 0.5f, pTotalHeight * 0.5f);
                    case TextAlignment.Right:
                        return new Vector2(pMaxWidth * 0.5f, pTotalHeight * 0.5f);
                }
                break;
            case TextAnchor.MiddleLeft:
                switch (_Alignment)
                {
                    case TextAlignment.Center:
                        return new Vector2(pMaxWidth * 0.5f, pTotalHeight * 0.5f);
                    case TextAlignment.Left:
                        return new Vector2(0.0f, pTotalHeight * 0.5f);
                    case TextAlignment.Right:
                        return new Vector2(pMaxWidth, pTotalHeight * 0.5f);
                }
                break;
            case TextAnchor.MiddleRight:
                switch (_Alignment)
                {
                    case TextAlignment.Center:
                        return new Vector2(-pMaxWidth * 0.5f, pTotalHeight * 0.5f);
                    case TextAlignment.Left:
                        return new Vector2(-pMaxWidth, pTotalHeight * 0.5f);
                    case TextAlignment.Right:
                        return new Vector2(0.0f, pTotalHeight * 0.5f);
                }
                break;
            case TextAnchor.UpperCenter:
                switch (_Alignment)
                {
                    case TextAlignment.Center:
                        return new Vector2(0.0f, 0.0f);
                    case TextAlignment.Left:
                        return new Vector2(-pMaxWidth * 0.5f, 0.0f);
                    case TextAlignment.Right:
                        return new Vector2(pMaxWidth * 0.5f, 0.0f);
                }
                break;
            case TextAnchor.UpperLeft:
                switch (_Alignment)
                {
                    case TextAlignment.Center:
                        return new Vector2(pMaxWidth * 0.5f, 0.0f);
                    case TextAlignment.Left:
                        return new Vector2(0.0f, 0.0f);
                    case TextAlignment.Right:
                        return new Vector2(pMaxWidth, 0.0f);
                }
                break;
            case TextAnchor.UpperRight:
                switch (_Alignment)
                {
                    case TextAlignment.Center:
                        return new Vector2(-pMaxWidth * 0.5f, 0.0f);
                    case TextAlignment.Left:
                        return new Vector2(-pMaxWidth, 0.0f);
                    case TextAlignment.Right:
                        return new Vector2(0.0f, 0.0f);
                }
                break;
        }

        return Vector2.zero;
    }
}
