/*
 * Builds a 2D visibility polygon around this object every frame and uses it both as a drawn mesh
 * and as a trigger area that marks the player visible while inside. Each pass finds box colliders
 * within radius and turns every box into four corners pulled slightly inward. It puts an
 * upward-ray vertex in front, sorts all vertices clockwise by angle, then walks them with raycasts
 * in StartLight to emit fan triangles that all share the light's position. The walk keeps its
 * progress in the vertex1, vertex1Prime, vertex2 and semiFinalVertex fields, which GetVertices and
 * Update reset beforehand, so the steps must run in the order Start and Update call them.
 * Triangles leave StartLight in local space for GenerateMesh and GenerateCollider.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
public class LightScript : MonoBehaviour
{
 
    /// <summary>
    /// Reach used by the overlap scan, by every raycast, and by the fallback first vertex when
    /// nothing lies above the light.
    /// </summary>
    public float radius = 100f; 
    Vertex[] vertexes;
    Triangle[] triangles;
    
    /// <summary>
    /// shadowCasterMask is used by the upward ray and by the wrap-around ray of the walk. noBorders
    /// is used by the box scan and by every other walk ray.
    /// </summary>
    public LayerMask shadowCasterMask; 
    public LayerMask noBorders; //where the shadow cannot go
    
    int framesPerCalc = 1; 
    PolygonCollider2D polyCollider;
    
    /// <summary>
    /// Last vertex the fan reached. The next triangle starts from it unless vertex1Prime is set,
    /// and it then advances to the current vertex.
    /// </summary>
    Vertex vertex1;
    Vertex vertex2;
    /// <summary>
    /// When set, it is the point where the previous split triangle ended. It starts the next
    /// triangle instead of vertex1 and is cleared once used.
    /// </summary>
    Vertex vertex1Prime;
    
    bool printed; 
    
    float debugRayDur = 0f; 
    
    int numSeconds; 
    
    Vertex firstHit;
    /// <summary>
    /// Start of the closing triangle, captured when the walk reaches the last sorted vertex.
    /// </summary>
    Vertex semiFinalVertex;
    
    /// <summary>
    /// A corner point paired with the object it came from, so the walk can tell whether two points
    /// lie on the same collider.
    /// </summary>
    public class Vertex
    {
        GameObject obj;
        Vector3 point;
        
        public Vertex() {}
        
        public void Initialize(GameObject o, Vector3 v)
        {
            obj = o;
            point = v;
        }
        
        public GameObject GetGameObject()
        {
            // When obj is unset, a newly created empty GameObject is returned, and it differs from
            // every hit collider's object in the identity checks.
            if (obj)
                return obj;
            Debug.Log("obj not set!");
            return new GameObject();
        }
        
        public Vector2 GetPoint()
        {
            return point;
        }
        
    }
    
    /// <summary>
    /// Three points of one fan slice. In every triangle StartLight builds, point3 is the light's
    /// position.
    /// </summary>
    public class Triangle
    {
        public Vector2 point1; 
        public Vector2 point2; 
        public Vector2 point3; 

        public Triangle() {}

        private void Awake()
        {
            point1 = Vector2.zero;
            point2 = Vector2.up;
            point3 = Vector2.right;
        }

        public void Initialize(Vector2 p1, Vector2 p2, Vector2 p3)
        {
            point1 = p1;
            point2 = p2;
            point3 = p3;
        }
        
        public Vector2[] GetPoints()
        {
            return new[] {point1, point2, point3};
        }
    }
    
    void Awake()
    {
        polyCollider = GetComponent<PolygonCollider2D>(); 
    }
    
    void Start()
    {
        // Builds the first polygon and mesh before the first Update runs.
        BoxCollider2D[] bColls = ScanForShadowCasters();
        
        vertexes = GetVertices(bColls).ToArray(); 
        
        vertexes = SortByAngle(vertexes);
        
        triangles = (StartLight(vertexes)).ToArray(); 
        
        GenerateMesh(triangles);
        
        GenerateCollider(triangles); 
    }
    
    void Update()
    {
        BoxCollider2D[] bColls = ScanForShadowCasters();
        
        vertexes = GetVertices(bColls).ToArray(); 
        
        // The walk starts from the upward vertex at index 0, captured before the sort reorders the
        // array.
        vertex1 = vertexes[0]; 
        
        vertexes = SortByAngle(vertexes);
        
        triangles = (StartLight(vertexes)).ToArray(); 
        
        GenerateCollider(triangles); 
        GenerateMesh(triangles); 
    }

    /// <summary>
    /// Entering the light polygon's trigger marks an object tagged Player as seen, and leaving
    /// clears it. Every such object needs a StealthPlayer component.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "Player")
        {
            col.gameObject.GetComponent<StealthPlayer>().SetVisible(true);;
        }
    }
    
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            col.gameObject.GetComponent<StealthPlayer>().SetVisible(false);
        }
    }
    
    public List<Triangle> StartLight(Vertex[] vert)
    {
        // Aims a ray from the light at each sorted vertex. Only vertices the ray actually reaches
        // extend the fan; the others are hidden and skipped. Points are in world space until the
        // final conversion.
        List<Triangle> mesh = new List<Triangle>(); 
        
        bool broke = false; 
        
        // Runs vert.Length + 1 passes. The extra pass reuses vertex 0 with shadowCasterMask, and
        // broke ends the loop after it.
        for (int i = 0; i <= vert.Length && !broke; ++i)
        {
            LayerMask checkMask = noBorders;
            int j;
            if (i < vert.Length)
            {
                j = i;
            }
            else //i == vertexes.Length
            {
                broke = true;
                checkMask = shadowCasterMask;
                j = 0;
            }
            
            RaycastHit2D hit = 
                Physics2D.Raycast(transform.position, 
                                  vert[j].GetPoint() - (Vector2)transform.position, 
                                  radius, 
                                  checkMask);

            if (!printed)
            {
                if (i == 0)
                {
                    printed = true;
                }
            }

            // A vertex counts as reached only when the ray stops within 0.3 of it on both axes.
            // Corners behind nearer boxes fail this test and leave vertex1 unchanged.
            if(PointsAreTheSame(vert[j].GetPoint(), hit.point))  
            { 
                // A vertex that coincides with vertex1 would give a zero-area slice, so it is
                // passed over, as with the upward vertex when the walk comes back to it.
                if (!PointsAreTheSame(vertex1.GetPoint(), vert[j].GetPoint())) //not [i] - [i+1]
                {
                    // The pending split point lies on the same object as the hit, or both are
                    // tagged Obstacle, so the slice runs directly from the split point along that
                    // surface.
                    if (vertex1Prime != null &&
                        (vertex1Prime.GetGameObject() == hit.collider.gameObject || 
                         (vertex1Prime.GetGameObject().tag == "Obstacle" &&
                          hit.collider.gameObject.tag == "Obstacle")))
                    {
                        vertex2 = vert[j];
                        Triangle newMesh = new Triangle();
                        newMesh.Initialize(vertex1Prime.GetPoint(), vertex2.GetPoint(),transform.position);
                        mesh.Add(newMesh); //vertex1Prime - vertex2 - transform.position
                        vertex1 = vertex2;
                        vertex1Prime = null;
                    }
                    else if (vertex1.GetGameObject() == hit.collider.gameObject || 
                        (vertex1.GetGameObject().tag == "Obstacle" && hit.collider.gameObject.tag == "Obstacle"))
                    {
                        vertex2 = vert[j];
                        Triangle newMesh = new Triangle();
                        newMesh.Initialize(vertex1.GetPoint(), vertex2.GetPoint(), transform.position);
                        mesh.Add(newMesh); //vertex1 - vertex2 - transform.position
                        vertex1 = vertex2;
                        vertex1Prime = null;
                    }
                    else
                    {
                        // The two points lie on different objects, so the region between them
                        // reaches past the nearer one. Rays are cast outward from each point to
                        // find where that shadow edge lands.
                        Vertex closerToTransform;
                        Vertex fartherFromTransform;
                        
                        //the crate's a special case.
                        
                        if (vertex1.GetGameObject().tag == "Obstacle")
                        {
                            closerToTransform = vert[j];
                            fartherFromTransform = vertex1;
                        }
                        else if (vert[j].GetGameObject().tag == "Obstacle")
                        {
                            closerToTransform = vertex1;
                            fartherFromTransform = vert[j];
                        }
                        else if (Vector2.Distance(vertex1.GetPoint(), transform.position) < 
                                 Vector2.Distance(hit.point, transform.position))
                        {
                            closerToTransform = vertex1;
                            fartherFromTransform = vert[j];
                        }
                        else
                        {
                            closerToTransform = vert[j];
                            fartherFromTransform = vertex1;
                        }
                        
                        // Each corner sits 0.001 inside its own box, so these rays disable
                        // queriesStartInColliders to skip that box. The setting is restored right
                        // after each ray for other physics queries.
                        Physics2D.queriesStartInColliders = false;
                        RaycastHit2D closerToTransformHit = 
                            Physics2D.Raycast(closerToTransform.GetPoint(), closerToTransform.GetPoint() - (Vector2)transform.position, radius, checkMask); 
                        Physics2D.queriesStartInColliders = true;
                        
                        Physics2D.queriesStartInColliders = false;
                        RaycastHit2D fartherFromTransformHit = 
                            Physics2D.Raycast(fartherFromTransform.GetPoint(), fartherFromTransform.GetPoint() - (Vector2)transform.position, radius, checkMask); 
                        Physics2D.queriesStartInColliders = true;
                        
                        // Case 1: the ray past the nearer point lands on the farther point's
                        // object. The slice runs between that landing point and the farther point,
                        // and the farther point is kept in vertex1Prime to start the next slice.
                        if (closerToTransformHit && (closerToTransformHit.collider.gameObject == fartherFromTransform.GetGameObject() || 
                            (closerToTransformHit.collider.gameObject.tag == "Obstacle" &&
                             fartherFromTransform.GetGameObject().tag == "Obstacle")))
                        {
                            Triangle newMesh = new Triangle();
                            newMesh.Initialize(fartherFromTransform.GetPoint(), closerToTransformHit.point, transform.position);
                            // Whichever point came earlier in the sweep goes first, so every slice
                            // of the fan keeps the same winding.
                            if (fartherFromTransform == vertex1)
                            {
                                newMesh.Initialize(fartherFromTransform.GetPoint(), closerToTransformHit.point, transform.position);
                            }
                            else
                            {
                                newMesh.Initialize(closerToTransformHit.point, fartherFromTransform.GetPoint(), transform.position);
                            }
                            mesh.Add(newMesh);
                            
                            vertex1 = vert[j];
                            
                            vertex1Prime = new Vertex();
                            vertex1Prime.Initialize(fartherFromTransform.GetGameObject(), fartherFromTransform.GetPoint());
                        }
                        else if (fartherFromTransformHit && (fartherFromTransformHit.collider.gameObject == closerToTransform.GetGameObject() ||
                                 (fartherFromTransformHit.collider.gameObject.tag == "Obstacle" && 
                                  closerToTransform.GetGameObject().tag == "Obstacle")))
                        {
                            Triangle newMesh = new Triangle();
                            newMesh.Initialize(fartherFromTransformHit.point, closerToTransform.GetPoint(), transform.position);
                            mesh.Add(newMesh);
                            vertex1 = vert[j];
                        }
                        else if (closerToTransformHit && fartherFromTransformHit && (closerToTransformHit.collider.gameObject == fartherFromTransformHit.collider.gameObject ||
                                 (closerToTransformHit.collider.gameObject.tag == "Obstacle" && 
                                  fartherFromTransformHit.collider.gameObject.tag == "Obstacle")))
                        {
                            Triangle newMesh = new Triangle();
                            newMesh.Initialize(fartherFromTransformHit.point, closerToTransformHit.point, transform.position);
                            mesh.Add(newMesh);
                            vertex1 = vert[j];
                            
                            vertex1Prime = new Vertex(); 
                            vertex1Prime.Initialize(closerToTransformHit.collider.gameObject, closerToTransformHit.point);
                        }
                        else
                        {
                            // No case matched: no triangle is added and vertex1 stays where it
                            // was.
                            Debug.Log("Something went wrong...?");
                        }
                    }
                }
            }
            
            // On the last real vertex, the start of the closing triangle is saved here, because
            // the wrap-around pass may still move vertex1.
            if (i == vert.Length - 1)
            {
                if (vertex1Prime != null)
                {
                    semiFinalVertex = vertex1Prime;
                }
                else
                {
                    semiFinalVertex = vertex1;
                }
            }
        }
        
            
        // The closing slice joins semiFinalVertex to wherever vertex1 ended after the wrap-around
        // pass.
        Triangle finalMesh = new Triangle();
        finalMesh.Initialize(semiFinalVertex.GetPoint(), vertex1.GetPoint(), transform.position);
        mesh.Add(finalMesh);
        
        // Triangles were built in world space and are converted to this transform's local space,
        // which is where the mesh and polygon collider on this object are read.
        foreach(Triangle tri in mesh)
        {
            tri.point1 = transform.InverseTransformPoint(tri.point1);
            tri.point2 = transform.InverseTransformPoint(tri.point2);
            tri.point3 = transform.InverseTransformPoint(tri.point3);
        }
        
        return mesh; 
    }
    
    /// <summary>
    /// Puts the objects within the radius into the array.
    /// </summary>
    /// <returns>The for shadow casters.</returns>
    public BoxCollider2D[] ScanForShadowCasters()
    {
        Collider2D[] allObjects = Physics2D.OverlapCircleAll(transform.position, radius, noBorders);
        BoxCollider2D[] bColl = new BoxCollider2D[allObjects.Length];
        
        for (int i = 0; i < allObjects.Length; ++i)
        {
            // Each entry matches one overlapping collider. An entry is null when that object has
            // no BoxCollider2D, and an object with several colliders in the mask adds its first
            // box once per collider.
            bColl[i] = allObjects[i].gameObject.GetComponent<BoxCollider2D>();
            //would get the box collider 2d from objects even without noBorders mask
        }
        
        return bColl; 
    }
    
    /// <summary>
    /// Gets the vertices in a list from the box colliders.
    /// </summary>
    /// <returns>Vertices of the box colliders.</returns>
    /// <param name="b">B.</param>
    public List<Vertex> GetVertices(BoxCollider2D[] b)
    {
        List<Vertex> vert = new List<Vertex>();
        // Index 0 is always the upward vertex, followed by four corners per box, so n boxes give
        // 4n + 1 vertices.
        Vertex thisVertex = SetFirstVertex();
        vert.Add(thisVertex);
        // Resets the start point for the coming StartLight pass.
        vertex1 = thisVertex; 
        
        // Pulls each corner 0.001 inward on both axes. For example, a 2x2 box centered at (0,0)
        // gives a topLeft of (-0.999, 0.999).
        float diff = 0.001f;
        
        for (int i = 0; i < b.Length; i++)
        {
            // The box center is the transform position plus the collider offset. Rotation and
            // scale are not applied to the offset or the size.
            Vector2 actualPosition = new Vector2(b[i].transform.position.x + b[i].offset.x,
                                                 b[i].transform.position.y + b[i].offset.y);
            
            float halfWidth = b[i].size.x / 2;
            float halfHeight = b[i].size.y / 2;
            
            //this isn't efficient...
            Vector2 topLeft = new Vector2(actualPosition.x - halfWidth + diff, actualPosition.y + halfHeight - diff);
            thisVertex = new Vertex();
            thisVertex.Initialize(b[i].gameObject, topLeft);
            vert.Add(thisVertex);
            Vector2 topRight = new Vector2(actualPosition.x + halfWidth - diff, actualPosition.y + halfHeight - diff);
            thisVertex = new Vertex();
            thisVertex.Initialize(b[i].gameObject, topRight);
            vert.Add(thisVertex);
            Vector2 lowerLeft = new Vector2(actualPosition.x - halfWidth + diff, actualPosition.y - halfHeight + diff);
            thisVertex = new Vertex();
            thisVertex.Initialize(b[i].gameObject, lowerLeft);
            vert.Add(thisVertex);
            Vector2 lowerRight = new Vector2(actualPosition.x + halfWidth - diff, actualPosition.y - halfHeight + diff);
            thisVertex = new Vertex();
            thisVertex.Initialize(b[i].gameObject, lowerRight);
            vert.Add(thisVertex);
            
            //it adds a tiny diff offset so that the light can see the top of the crate. 
        }
        
        return vert;
    }
    
    /// <summary>
    /// Sets the first vertex, which is the first vertex of the array and set to the boxCaster2D.
    /// </summary>
    /// <returns>The first vertex.</returns>
    private Vertex SetFirstVertex()
    {
        // On a hit, the vertex is the hit point on that collider. Otherwise it is a point radius
        // units above the light, owned by the light's own object.
        RaycastHit2D hit2D = Physics2D.Raycast(transform.position, Vector2.up, radius, shadowCasterMask);

        Vertex newVertex = new Vertex();
        newVertex.Initialize(hit2D ? hit2D.collider.gameObject : gameObject, hit2D ? hit2D.point : (Vector2)transform.position + Vector2.up * radius);
        firstHit = new Vertex();
        firstHit = newVertex;
        
        return newVertex;
    }
    
    /// <summary>
    /// Sorts the verticies by angle.
    /// </summary>
    /// <returns>Sorted list by angle</returns>
    /// <param name="vs">Vertices.</param>
    private Vertex[] SortByAngle(Vertex[] vs)
    {
        List<Vertex> newVs = new List<Vertex>();
        newVs.Add(vs[0]);
        
        // An in-place bubble sort by angle. Each outer pass carries the largest remaining angle to
        // index i, and the input array itself is reordered and returned.
        for (int i = vs.Length - 1; i >= 0; i--)
        {
            for (int j = 1; j <= i; j++)
            {
                // Angles are measured from the light's position and rotation via
                // InverseTransformPoint, so a vertex straight above the light sorts first at 0
                // degrees.
                if (FindDegree(transform.InverseTransformPoint(vs[j - 1].GetPoint())) > FindDegree(transform.InverseTransformPoint(vs[j].GetPoint())))
                {
                    Vertex temp = vs[j - 1]; 
                    vs[j - 1] = vs[j];
                    vs[j] = temp; 
                }
            }
        }
        return vs;
    }
    
    /// <summary>
    /// Finds the degree of the inputted angle in vector 2.
    /// </summary>
    /// <returns>Degree.</returns>
    /// <param name="ang">Angle.</param>
    public static float FindDegree(Vector2 ang)
    {
        float x = ang.x;
        float y = ang.y;
        
        //the tan order makes it so it can go from 0 to 360 instead of just 180
        
        float a = Mathf.Atan2(x, y) / Mathf.PI * 180;
        
        // Points left of the up axis come out negative. For example, (0,1) gives 0, (1,0) gives 90
        // and (-1,0) gives -90, which becomes 270, so angles run clockwise from 0 to under 360.
        if (a < 0)
            a += 360f; 
        
        return a;
    }
    
    public bool PointsAreTheSame(Vector2 v1, Vector2 v2)
    {
        // The tolerance is per axis, a square rather than a circle: (0,0) and (0.3,0.3) match even
        // though they are about 0.42 apart.
        float diff = 0.3f;
        float xDiff = Mathf.Max(v1.x, v2.x) - Mathf.Min(v1.x, v2.x);
        float yDiff = Mathf.Max(v1.y, v2.y) - Mathf.Min(v1.y, v2.y);
        return (xDiff <= diff) && (yDiff <= diff);
    }
    
    public void GenerateMesh(Triangle[] tris)
    {
        // Every triangle gets its own three vertices, so vertex i is corner i % 3 of triangle i /
        // 3 and the indices are simply 0, 1, 2 and so on. Two triangles give six vertices. A
        // MeshFilter must be on this object.
        Vector3[] vertices = new Vector3[tris.Length * 3];
        int[] indices = new int[tris.Length * 3];
        for (int i = 0; i < indices.Length; i++)
        {
            vertices[i] = tris[i / 3].GetPoints()[i % 3];
            indices[i] = i;
        }
        
        Mesh msh = new Mesh();
        msh.vertices = vertices;
        msh.triangles = indices;
        GetComponent<MeshFilter>().mesh = msh;
    }
    
    public void GenerateCollider(Triangle[] tris)
    {
        if (tris.Length > 0)
        {
            // All triangle corners are flattened in order. The last triangle's point2 and the
            // first triangle's point1 are then appended to the end.
            List<Vector2> colliderTris = new List<Vector2>(); 
            
            for (int i = 0; i < tris.Length; i += 1)
            {
                colliderTris.Add(tris[i].point1);
                colliderTris.Add(tris[i].point2);
                colliderTris.Add(tris[i].point3);
            }
            
            colliderTris.Add(tris[tris.Length - 1].point2);
            colliderTris.Add(tris[0].point1);
            
            int[] lines = new int[colliderTris.Capacity]; 
        
            for (int p = 0; p < colliderTris.Capacity; p++)
            {
                polyCollider.SetPath(lines[p], colliderTris.ToArray());
            }
        }
        else
        {
            Debug.Log("No triangles generated for collider!");
        }
    }
}
