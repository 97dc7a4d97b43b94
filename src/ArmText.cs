/*
 * Animates a text mesh by shrinking each character's quad toward its centre and scaling its alpha,
 * with a random offset per character so characters appear at staggered times. Each frame it either
 * builds a new mesh when the text has changed or reuses the filter's shared mesh. It then rewrites
 * every vertex position and colour from the saved unshrunk vertices, using m_fadeParam plus that
 * character's offset.
 */
using UnityEngine;

[AddComponentMenu("Text/Arm Text")]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ArmText : MonoBehaviour
{
    public SpriteFont m_font;
    public string m_text;
    public float m_lineSpacing = 1.0f;
    public Color m_textColor = Color.white;
    public TextAnchor m_anchor;
    public TextAlignment m_alignment;
    public float m_fadeParam;

    protected string m_oldText = string.Empty;
    protected float[] m_charParams;
    protected int m_advancingChar;
    protected Vector3[] m_originalVertices;

    void Update()
    {
        // Comparing with the last built string means a rebuild happens only when the text changes.
        bool rebuild = (m_oldText != m_text);
        Mesh mesh;

        if (rebuild)
        {
            mesh = m_font.BuildMesh(m_text, m_alignment, m_anchor, m_lineSpacing, false, 0.0f);
            m_oldText = m_text;
            m_charParams = new float[m_text.Length];
            for (int i = 0; i < m_charParams.Length; i++)
            {
                // Example: with m_fadeParam 0.5 and an offset of -0.25, the factor is 0.25, so the
                // quad is a quarter of its size and alpha is scaled by 0.25.
                m_charParams[i] = Random.Range(-1.0f, 0.0f);
            }
            // Kept so that each frame interpolates from the full-size positions rather than
            // shrinking the previous frame's result again.
            m_originalVertices = mesh.vertices;
        }
        else
        {
            mesh = GetComponent<MeshFilter>().sharedMesh;
            if (mesh == null)
                return;
        }

        Vector3[] vertices = mesh.vertices;
        Color[] colors = new Color[mesh.vertices.Length];
        for (int i = 0; i < m_text.Length; i++)
        {
            // Assumes four consecutive vertices per character, in text order.
            Vector3 centre = (m_originalVertices[i * 4 + 0] + m_originalVertices[i * 4 + 1] + m_originalVertices[i * 4 + 2] + m_originalVertices[i * 4 + 3]) / 4.0f;

            for (int j = 0; j < 4; j++)
            {
                vertices[i * 4 + j] = Vector3.Lerp(centre, m_originalVertices[i * 4 + j], m_fadeParam + m_charParams[i]);
                colors[i * 4 + j] = m_textColor;
                colors[i * 4 + j].a *= m_fadeParam + m_charParams[i];
            }
        }
        mesh.vertices = vertices;
        mesh.colors = colors;

        if (rebuild)
        {
            MeshFilter mf = GetComponent<MeshFilter>();
            // The previously shared mesh is destroyed before the new one replaces it.
            if (mf != null)
                Object.Destroy(mf.sharedMesh);
            mf.sharedMesh = mesh;
        }
    }
}
