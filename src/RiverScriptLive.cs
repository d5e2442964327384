/*
 * Animates a water mesh by rewriting every vertex height each frame from Perlin noise sampled at
 * the vertex's x and z. The sample point is multiplied by scale and shifted by offsets that grow
 * by timeScale per second, so the pattern drifts diagonally.
 */
using UnityEngine;

public class RiverScriptLive : MonoBehaviour
{
    private float xOffset = 0f;
    private float yOffset = 0f;
    private MeshFilter mf;
    public float power = 1f;
    public float scale = 0.5f;
    public float timeScale = 1f;
    // Start is called before the first frame update
    void Start()
    {
        mf = GetComponent<MeshFilter>();
        MakeNoise();
    }

    // Update is called once per frame
    void Update()
    {
        MakeNoise();
        xOffset += Time.deltaTime * timeScale;
        yOffset += Time.deltaTime * timeScale;
    }
    void MakeNoise()
    {
        Vector3[] vertices = mf.mesh.vertices;
        for (int i = 0; i < vertices.Length; i++)
        {

            // Mathf.PerlinNoise returns values of roughly 0 to 1, so heights span about 0 to
            // power.
            vertices[i].y = CalculateHeight(vertices[i].x, vertices[i].z) * power;
        }
        mf.mesh.vertices = vertices;
    }

    float CalculateHeight(float x, float y)
    {
        float xCoord = x * scale + xOffset;
        float yCoord = y * scale + yOffset;
        return Mathf.PerlinNoise(xCoord, yCoord);
    }
}
