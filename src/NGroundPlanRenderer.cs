/*
 * Draws ground-marker quads under players as one shared mesh, with one submesh per renderer
 * material. CreateGroundPlan and DestroyGroundPlan only edit the player record list and set
 * m_NeedReCalcMesh; the next Update then rebuilds the vertex, UV, color and index lists in
 * UpdateGroundPlanMesh. Every frame, UpdateGroundAlpha fades each record's quads in or out, and
 * UpdateGroundPosition raycasts down from each attach node to set the quads on the ground. Each
 * record owns a contiguous vertex range starting at m_VB_Start, with four vertices per layer, and
 * both per-frame methods index into that layout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class NGroundPlanRenderer : MonoBehaviour
{
    /// <summary>
    /// Rotation mode chosen per layer. UpdateGroundPosition rotates the quad only for
    /// Mathch_Forward; the other two modes place it unrotated.
    /// </summary>
    public enum NGroundPlanRotation
    {
        None      = 0,
        Mathch_Sun    = 1,
        Mathch_Forward  = 2
    };

    /// <summary>
    /// Per-player record: the submesh each layer's quad draws into, each layer's scale and
    /// rotation, the node the quads follow, where its vertices start in the shared buffer, and its
    /// current fade alpha.
    /// </summary>
    public class NGroundPlanInfo
    {
        /// <summary>
        /// When true, UpdateGroundAlpha fades m_Alpha up to 1; when false, it fades it down to 0.
        /// UpdateGroundPlanMesh sets it false for records whose player is gone.
        /// </summary>
        protected bool m_Render = false;
        public bool Render { get { return m_Render; } set { m_Render = value; } }
        /// <summary>
        /// Entry j is the submesh (renderer material) index that layer j's quad is added to. Layers
        /// at or past the material count get no geometry.
        /// </summary>
        public int[]     m_UselayerList = null;
        /// <summary>
        /// Per-layer factor on the unit quad, whose half-size is 1, so scale 2 gives a 4x4 quad. It
        /// is read by layer index, so it needs as many entries as m_UselayerList.
        /// </summary>
        public float[]   m_ScaleLayerList = null;
        public NGroundPlanRotation[] m_RotList = null;
        public NPlayer   m_Player = null;
        public GameObject m_AttachNode = null;
        /// <summary>
        /// Index of this record's first vertex in m_VB, reassigned on each rebuild. Layer j's four
        /// vertices start at m_VB_Start + 4*j.
        /// </summary>
        public int       m_VB_Start = 0;
        /// <summary>
        /// Index count already in the first layer's submesh when this record's triangles were
        /// appended. It is set only during a rebuild.
        /// </summary>
        public int       m_IB_Start = 0;
        public float     m_Alpha = 1.0f;
    };

    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    public static NGroundPlanRenderer sm_Instance = null;

    /// <summary>
    /// Layers the downward ground raycast can hit.
    /// </summary>
    public LayerMask        m_GroundLayer = (LayerMask)(0);
    public MeshFilter       m_MeshFilter = null;
    public MeshRenderer     m_MeshRenderer = null;
    
    protected List<NGroundPlanInfo> m_GroundPlanInfoList = null; 
    protected Mesh          m_Mesh = null;
    protected List<Vector3> m_VB = null;
    protected List<Vector2> m_UV = null;
    protected List<Color>   m_VCB = null;
    /// <summary>
    /// One triangle index list per renderer material, uploaded as submesh i.
    /// </summary>
    protected List<List<int>> m_SubIB = null;
    
    /// <summary>
    /// Set whenever the record list changes. Update clears it only at the end of the frame, after
    /// UpdateGroundAlpha and UpdateGroundPosition have both seen it.
    /// </summary>
    protected bool          m_NeedReCalcMesh = false;
    protected bool          m_NeedReCalcNormal = false;
    /// <summary>
    /// When set, UpdateGroundPosition clears it and recalculates the mesh bounds once.
    /// </summary>
    protected bool          m_NeedReCalcBound = false;
    
    /// <summary>
    /// Template quad copied once per layer on every rebuild; all four arrays are filled in Start.
    /// </summary>
    protected Vector3[]     m_BaseVertices = null;
    protected Vector2[]     m_BaseUV = null;
    protected Color[]       m_BaseColor = null;
    protected int[]     m_BaseTriangles = null;
    
    private Ray             m_Ray;
    private RaycastHit      m_Hit;
    // Use this for initialization
    void Awake()
    {
        sm_Instance = this;
        // The lists exist from Awake, so records can be added before Start runs. The template
        // arrays are only filled in Start, and they are used only from Update-driven code.
        m_GroundPlanInfoList = new List<NGroundPlanInfo>();
        m_Mesh = new Mesh();
        m_Mesh.name = "GroundPlanInfoMesh";
        
        m_VB = new List<Vector3>();
        m_UV = new List<Vector2>();
        m_VCB = new List<Color>();
        m_SubIB = new List<List<int>>();
    }
    
    void Start ()
    {
        if (m_MeshFilter != null)
        {
            // After this assignment, later writes to m_Mesh are what the filter draws.
            m_MeshFilter.mesh = m_Mesh;
        }
        float GROUND_SIZE = 1f;
        
        
        // Unit square on the XZ plane. Its corners (-1,1), (1,1), (1,-1), (-1,-1) run clockwise
        // seen from above, so triangles 0-1-2 and 0-2-3 face upward.
        m_BaseVertices = new Vector3[] 
        {
            new Vector3(-GROUND_SIZE, 0f, GROUND_SIZE),
            new Vector3(GROUND_SIZE, 0f, GROUND_SIZE),
            new Vector3(GROUND_SIZE, 0f, -GROUND_SIZE),
            new Vector3(-GROUND_SIZE, 0f, -GROUND_SIZE),
        };
        
        // Corner (-1,1) maps to UV (0,1) and corner (1,-1) to (1,0), so the whole texture spans
        // the quad.
        m_BaseUV = new Vector2[]
        {
            new Vector2 (0f,  1f), 
            new Vector2 (1f,  1f), 
            new Vector2 (1f,  0f), 
            new Vector2 (0f,  0f), 
        };
        
        m_BaseColor = new Color[]
        {
            new Color (1f,  1f, 1f), 
            new Color (1f,  1f, 1f), 
            new Color (1f,  1f, 1f), 
            new Color (1f,  1f, 1f), 
        };
        
        m_BaseTriangles = new int[]
        {
            0, 1, 2,
            0, 2, 3,
        };
    }

    void OnDestroy()
    {
        sm_Instance = null;
    }
    
    // Update is called once per frame
    void Update ()
    {
        if(m_NeedReCalcMesh)
        {
            // After a rebuild, the bounds are replaced with a fixed 500-unit cube centred on the
            // stage object, or on the origin if there is none. Culling therefore does not follow
            // the quads' actual extent.
            UpdateGroundPlanMesh();
            if(m_MeshFilter != null && m_MeshFilter.sharedMesh)
            {
                Vector3 center = Vector3.zero;
                Vector3 size = new Vector3(500f, 500f, 500f);
                if(NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_StageProb != null)
                    center = NGameManager.sm_GameManager.m_StageProb.transform.position;
                m_MeshFilter.sharedMesh.bounds = new Bounds(center, size);
            }
        }
        
        // UpdateGroundPlanMesh sets this flag earlier in the same call, so normals are
        // recalculated on the rebuild frame itself.
        if (m_NeedReCalcNormal && m_Mesh != null)
        {
            m_Mesh.RecalculateNormals();
        }
        
        // Alpha runs before position, and both read m_NeedReCalcMesh. On a rebuild frame, alpha
        // rewrites every quad's color from the stored m_Alpha before the flag is cleared below.
        UpdateGroundAlpha();
        UpdateGroundPosition();
        
        if (m_NeedReCalcMesh)
            m_NeedReCalcMesh = false;
            
        if (m_NeedReCalcNormal)
            m_NeedReCalcNormal = false;
    }
    
    /// <summary>
    /// Returns the existing record if this player already has one, updating its layers, scales and
    /// rotation list.
    /// </summary>
    public NGroundPlanInfo CreateGroundPlan(NPlayer nPlayer, int[] uselayerList, float[] scaleLayerList, NGroundPlanRotation[] gRotList)
    {
        // A null player or layer list is refused. The scale and rotation lists are taken as given,
        // and UpdateGroundPosition later indexes both by layer.
        if (nPlayer == null || uselayerList == null)
            return null;

        NGroundPlanInfo gInfo = FindGroundPlanInfo(nPlayer);
        
        if (gInfo != null)
        {
            gInfo.m_UselayerList = uselayerList;
            gInfo.m_ScaleLayerList = scaleLayerList;
            gInfo.m_RotList = gRotList;
            m_NeedReCalcMesh = true;
            return gInfo;
        }
        
        gInfo = new NGroundPlanInfo();
        gInfo.Render = true;
        gInfo.m_Player = nPlayer;
        gInfo.m_UselayerList = uselayerList;
        gInfo.m_ScaleLayerList = scaleLayerList;
        gInfo.m_RotList = gRotList;
        // New records start at offset zero; real offsets are assigned on the next rebuild.
        gInfo.m_VB_Start = 0; 
        gInfo.m_IB_Start = 0; 
        // A new record starts fully opaque with Render true, so it appears without a fade-in.
        gInfo.m_Alpha = 1.0f; 
        gInfo.m_AttachNode = nPlayer.gameObject; 
        // Prefers a child named "Bip001" under the first model object. If the player has no models
        // or that child is missing, it falls back to the player object.
        if (nPlayer.ModelObjList.Count > 0)
            gInfo.m_AttachNode = NUtil.FindGameObjectInChild(nPlayer.ModelObjList[0], "Bip001");
            
        if(gInfo.m_AttachNode == null)
            gInfo.m_AttachNode = nPlayer.gameObject; 
        
        m_GroundPlanInfoList.Add(gInfo);
        
        
        m_NeedReCalcMesh = true;
        
        return gInfo;
    }

    public void DestroyGroundPlan(NGroundPlanInfo groundPlanInfo)
    {
        // Removal only marks a rebuild; the record's quads stay in the buffers until the next
        // Update rebuilds them.
        m_GroundPlanInfoList.Remove(groundPlanInfo);
        m_NeedReCalcMesh = true;
    }
    
    protected NGroundPlanInfo FindGroundPlanInfo(NPlayer nPlayer)
    {
        // Matches by player reference and returns the first match, or null.
        return m_GroundPlanInfoList.Find(s => s.m_Player == nPlayer);
    }

    protected void UpdateGroundPosition()
    {
        if (m_MeshRenderer == null || ( m_MeshRenderer.materials == null) || m_GroundPlanInfoList == null)
            return;
            
        var bPosChange = false;
        int vbStart = 0;
        Vector3 offSet = Vector3.zero;
        float scale = 1f;
        
        for (int i = 0; i < m_GroundPlanInfoList.Count; i++)
        {
            NGroundPlanInfo gInfo = m_GroundPlanInfoList[i];
            // Skipped records keep whatever vertex positions they last had.
            if (gInfo.m_Player == null || gInfo.m_AttachNode == null)
                continue;
                
            
            Vector3 posHit = gInfo.m_AttachNode.transform.position;
            
            // The ray starts one unit above the node and travels 50 units down. Ground up to 49
            // units below the node is therefore found; otherwise the player's own height is used.
            // Example: node at y=3 with ground at y=0.5 gives posHit.y = 0.5.
            m_Ray.origin = posHit + Vector3.up;
            m_Ray.direction = Vector3.down;
            if (Physics.Raycast(m_Ray, out m_Hit, 50.0f, m_GroundLayer))
            {
                posHit.y = m_Hit.point.y;
            }
            else
            {
                posHit.y = gInfo.m_Player.transform.position.y;
            }
                
            // Layer heights accumulate (j+1)*0.03, so layers 0, 1 and 2 sit 0.03, 0.09 and 0.18
            // above the ground and never share a plane.
            offSet = Vector3.zero;
            for (int j = 0; j < gInfo.m_UselayerList.Length; j++)
            {
                vbStart = gInfo.m_VB_Start + m_BaseVertices.Length * j;
                scale = gInfo.m_ScaleLayerList[j] ;
                offSet.y += (j+1) * 0.03f;
                // A layer is written only if its start index falls inside the current vertex
                // buffer.
                if (vbStart < m_VB.Count)
                {
                    for (int k = 0; k < m_BaseVertices.Length; k++)
                    {
                        switch(gInfo.m_RotList[j])
                        {
                            case NGroundPlanRenderer.NGroundPlanRotation.None:
                                m_VB[vbStart + k] = m_BaseVertices[k] * scale + posHit + offSet;
                                break;
                            case NGroundPlanRenderer.NGroundPlanRotation.Mathch_Forward:
                                // The scaled quad is rotated by the player's full rotation before
                                // being offset. Mathch_Sun below is placed exactly like None.
                                m_VB[vbStart + k] = gInfo.m_Player.transform.rotation * (m_BaseVertices[k] * scale) + posHit + offSet;
                                break;
                            case NGroundPlanRenderer.NGroundPlanRotation.Mathch_Sun:
                                m_VB[vbStart + k] = m_BaseVertices[k] * scale + posHit + offSet;
                                break;
                        }
                    }
                }
            }
            
            // This is set for every record that has a player and a node, so vertices are
            // re-uploaded every frame while any such record exists.
            bPosChange = true;
        }
        
        if (bPosChange)
            m_Mesh.SetVertices(m_VB);
        
        if (m_NeedReCalcBound)
        {
            m_NeedReCalcBound = false;
            m_Mesh.RecalculateBounds();
        }
    }
    
    
    
    /// <summary>
    /// On rebuild frames, writes every quad's colors from the stored alpha. Otherwise it steps
    /// alpha toward 1 (Render true) or 0 at 4 per second of unscaled delta, so a full fade takes
    /// 0.25 s, and rewrites colors only for records still fading.
    /// </summary>
    protected void UpdateGroundAlpha()
    {
        if (m_GroundPlanInfoList == null)
            return;
            
        var bColorChange = false;
        float alphaSpeed = 4f;
        int vbStart = 0;
        if (m_NeedReCalcMesh)
        {
            for (int i = 0; i < m_GroundPlanInfoList.Count; i++)
            {
                NGroundPlanInfo gInfo = m_GroundPlanInfoList[i];
                if (gInfo.m_Player == null || gInfo.m_AttachNode == null)
                    continue;
                
                for (int j = 0; j < gInfo.m_UselayerList.Length; j++)
                {
                    // Layers past the material count got no vertices in the rebuild, so they are
                    // skipped here as well.
                    if(j >= m_MeshRenderer.materials.Length)
                        break;
                        
                    // m_BaseColor.Length is the four vertices of a quad, so this is the same
                    // offset UpdateGroundPosition uses.
                    vbStart = gInfo.m_VB_Start + m_BaseColor.Length * j;
                    for (int k = 0; k < m_BaseColor.Length; k++)
                    {
                        m_VCB[vbStart + k] = new Color(1.0f, 1.0f, 1.0f, gInfo.m_Alpha);
                    }
                }
                
            }
            // On rebuild frames, colors are uploaded even if no record qualified.
            bColorChange = true;
        }
        else
        {
            for (int i = 0; i < m_GroundPlanInfoList.Count; i++)
            {
                NGroundPlanInfo gInfo = m_GroundPlanInfoList[i];
                if (gInfo.m_Player == null || gInfo.m_AttachNode == null)
                    continue;
                    
                if (gInfo.Render)
                {
                    // Records already at their target alpha are skipped, so colors are uploaded
                    // only while some fade is in progress.
                    if (gInfo.m_Alpha < 1f)
                        gInfo.m_Alpha = Mathf.Clamp(gInfo.m_Alpha + alphaSpeed * NUtil.UnscaledDeltaTime(), 0f, 1f);
                    else
                        continue;
                }
                else
                {
                    if (gInfo.m_Alpha > 0f)
                        gInfo.m_Alpha = Mathf.Clamp(gInfo.m_Alpha - alphaSpeed * NUtil.UnscaledDeltaTime(), 0f, 1f);
                    else
                        continue;
                }
                
                for (int j = 0; j < gInfo.m_UselayerList.Length; j++)
                {
                    if(j >= m_MeshRenderer.materials.Length)
                        break;
                        
                    vbStart = gInfo.m_VB_Start + m_BaseColor.Length * j;
                    for (int k = 0; k < m_BaseColor.Length; k++)
                    {
                        m_VCB[vbStart + k] = new Color(1f, 1f, 1f, gInfo.m_Alpha);
                    }
                }
                bColorChange = true;
            }
        }
        
        if (bColorChange)
            m_Mesh.SetColors(m_VCB);
    }
    
    /// <summary>
    /// Rebuilds all buffers from scratch. Each record's m_VB_Start is the vertex count when its
    /// turn comes, so records lay out in list order. Example: two records with two layers each
    /// start at 0 (vertices 0-7) and at 8.
    /// </summary>
    protected void UpdateGroundPlanMesh()
    {
        if(m_MeshRenderer == null || (m_MeshRenderer.materials == null) || m_Mesh == null)
            return;
        m_VB.Clear();
        m_UV.Clear();
        m_VCB.Clear();
        m_SubIB.Clear();
        
        // One index list per material, so the submesh count always matches the material count,
        // even when some lists stay empty.
        for(int j = 0; j < m_MeshRenderer.materials.Length; ++j)
            m_SubIB.Add(new List<int>());
    
        for (int i = 0; i < m_GroundPlanInfoList.Count; i++)
        {
            NGroundPlanInfo gInfo = m_GroundPlanInfoList[i];
            // Records whose player is gone stay in the list but get no geometry, and their Render
            // flag is turned off.
            if (gInfo.m_Player == null)
            {
                gInfo.Render = false;
                continue;
            }
                
            gInfo.m_VB_Start = m_VB.Count;
            
            for (int j = 0; j < gInfo.m_UselayerList.Length; j++)
            {
                if(j >= m_MeshRenderer.materials.Length)
                    break;
                    
                int startIdx = m_VB.Count;
                for (int k = 0; k < m_BaseVertices.Length; k++)
                {
                    m_VB.Add(m_BaseVertices[k]);
                }
                
                for (int k = 0; k < m_BaseUV.Length; k++)
                {
                    m_UV.Add(m_BaseUV[k]);
                }
                
                for (int k = 0; k < m_BaseColor.Length; k++)
                {
                    m_VCB.Add(m_BaseColor[k]);
                }
                
                // Template indices are shifted by startIdx so they point at this quad's vertices.
                // Example: the third quad (startIdx 8) adds 8,9,10,8,10,11 to submesh subIdx.
                int subIdx = gInfo.m_UselayerList[j];
                if (j == 0)
                    gInfo.m_IB_Start = m_SubIB[subIdx].Count;
                    
                for(int k = 0; k < m_BaseTriangles.Length; ++k)
                    m_SubIB[subIdx].Add(m_BaseTriangles[k] + startIdx);
            }
        }
        
        // With no quads the mesh is emptied.
        if (m_VB.Count == 0)
        {
            m_Mesh.Clear();
            return;
        }
            
        // If the counts differ, nothing is uploaded and the mesh keeps its previous contents.
        if (m_VB.Count != m_UV.Count)
            return;
        
        m_Mesh.Clear();
        m_Mesh.SetVertices(m_VB);
        m_Mesh.SetColors(m_VCB);
        m_Mesh.SetUVs(0, m_UV);
        // subMeshCount is set before the SetTriangles calls so every submesh index they use
        // exists.
        if (m_SubIB.Count != m_Mesh.subMeshCount)
            m_Mesh.subMeshCount = m_SubIB.Count;
        
        for(int i = 0; i < m_SubIB.Count; ++i)
        {
            m_Mesh.SetTriangles(m_SubIB[i],i);
        }
        
        // Tells Update to recalculate normals in this same frame.
        m_NeedReCalcNormal = true;
    }
}
