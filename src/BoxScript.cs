/*
 * Models an axis-aligned rectangle as four corner points and four Wall edges built from them.
 * Awake takes the centre and size from a BoxCollider2D when one exists, otherwise a unit box at
 * the origin. InitializeBox rebuilds the points and then the walls, in that order, because the
 * walls copy the corners. GetWall maps a face to its edge.
 */
using UnityEngine;

public class BoxScript : MonoBehaviour {
    private Vector2 centrePosition;
    private float width;
    private float height;
    private Vector2[] points;
    private Wall[] walls;

	// Use this for initialization
	void Awake () {
        //If left unset, the box will be defined by the collider
        if (GetComponent<BoxCollider2D>())
        {
            var collider = GetComponent<BoxCollider2D>();
            this.centrePosition = collider.transform.TransformPoint(collider.offset);
            this.width = collider.size.x * Mathf.Abs(collider.transform.lossyScale.x);
            this.height = collider.size.y * Mathf.Abs(collider.transform.lossyScale.y);
        }
        else
        {
            this.centrePosition = Vector2.zero; //Set as original if undefined
            this.width = 1; //Default width
            this.height = 1; //Default height
        }
        this.points = new Vector2[4];
        this.walls = new Wall[4];
        this.InitializeBox(this.centrePosition, this.width, this.height);
        
	}

	// OnGUI is called for each GUI event, where GUI functions may be called
	void OnGUI () {
        // Pressing D logs a message and sets a one-pixel red texture as the GUI box background,
        // then draws a box at the stored centre and size.
        if (Input.GetKeyDown(KeyCode.D))
        {
            Debug.Log("Draw box");
            Rect rect = new Rect(this.centrePosition, new Vector2(this.width,this.height));
            Texture2D texture = new Texture2D(1,1);
            texture.SetPixel(0,0, Color.red);
            texture.Apply();
            GUI.skin.box.normal.background = texture;
            GUI.Box(rect, GUIContent.none);
        }
	}

    public void InitializeBox(Vector2 centre, float w, float h)
    {
        this.centrePosition = centre;
        this.width = w;
        this.height = h;
        this.points = new Vector2[4];
        // Points must be set before SetWalls, which reads them.
        this.SetPoints(this.centrePosition, this.width, this.height);
        this.walls = new Wall[4];
        this.SetWalls();
    }

    public void SetPoints(Vector2 centre, float w, float h)
    {
        // Corner order is top-left, top-right, bottom-left, bottom-right; for centre (0,0), w 2, h
        // 1 that gives (-1,0.5), (1,0.5), (-1,-0.5), (1,-0.5).
        this.points[0] = new Vector2(centre.x - w/2, centre.y + h/2);
        this.points[1] = new Vector2(centre.x + w/2, centre.y + h/2);
        this.points[2] = new Vector2(centre.x - w/2, centre.y - h/2);
        this.points[3] = new Vector2(centre.x + w/2, centre.y - h/2);
    }

    /// <summary>
    /// Links the corners clockwise: top 0→1, right 1→3, bottom 3→2, left 2→0.
    /// </summary>
    public void SetWalls()
    {
        //Create walls
        for (int i = 0; i < this.walls.Length; i++)
        {
            this.walls[i] = new Wall();
            // SetPoints writes into the points array, so it is allocated here first.
            this.walls[i].InitializePoints();
        }

        //Assign points
        this.walls[0].SetPoints(this.points[0], this.points[1]);
        this.walls[1].SetPoints(this.points[1], this.points[3]);
        this.walls[2].SetPoints(this.points[3], this.points[2]);
        this.walls[3].SetPoints(this.points[2], this.points[0]);
        
    }

    /// <summary>
    /// TOP, RIGHT, BOTTOM and LEFT return walls 0 to 3, matching the order set in SetWalls.
    /// </summary>
    public Wall GetWall(face f)
    {
        switch(f)
        {
            case face.TOP:
                return this.walls[0];
            case face.RIGHT:
                return this.walls[1];
            case face.BOTTOM:
                return this.walls[2];
            case face.LEFT:
                return this.walls[3];
            default:
                Debug.Log("wall: " + f.ToString() + " not properly initialized");
                return new Wall();
        }
    }

    public bool IsPerpendicular(Wall wall1, Wall wall2)
    {
        return false;
        
    }

    
    /// <summary>
    /// Holds one edge as two copied end points.
    /// </summary>
    public class Wall
    {
        public Vector2[] points;

        void Awake()
        {
            this.InitializePoints();
        }

        public void InitializePoints()
        {
            this.points = new Vector2[2];
        }

        public void SetPoints(Vector2 point1, Vector2 point2)
        {
            points[0] = new Vector2(point1.x, point1.y);
            points[1] = new Vector2(point2.x, point2.y);
        }

    }
}
