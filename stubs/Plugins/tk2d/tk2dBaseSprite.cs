// Stand-in for 2D Toolkit's tk2dBaseSprite: the base of 2D Toolkit's sprites. It keeps the sprite
// shown (id in its collection), colour, scale and flips; there is no mesh to build here.
using UnityEngine;

/// <summary>
/// A sprite showing one definition of its collection. Without a collection it uses the shared
/// stand-in collection, where every name asked for gets an id.
/// </summary>
public abstract class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] protected Color _color = Color.white;
	[SerializeField] protected Vector3 _scale = Vector3.one;
	[SerializeField] protected int _spriteId = 0;

	/// <summary>
	/// The collider 2D Toolkit made from the sprite's mesh, if any: here the box collider that the sprite's prefab put
	/// on its object (there is no mesh). A tk2dSprite's Build makes it again, as it was, when it was taken away.
	/// </summary>
	[HideInInspector] public Collider meshCollider = null;

	//! The box of the sprite's collider as the prefab gave it, for Build.
	[System.NonSerialized] bool mHasCollider;
	[System.NonSerialized] Vector3 mColliderCenter;
	[System.NonSerialized] Vector3 mColliderSize;

	int mSortingOrder;

	/// <summary>
	/// Whether the sprite changed since it was last built.
	/// </summary>
	protected bool mDirty = true;

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (collection == null)
				collection = tk2dSpriteCollectionData.Default;
			return collection;
		}
		set
		{
			if (collection != value)
			{
				collection = value;
				mDirty = true;
			}
		}
	}

	public Color color
	{
		get { return _color; }
		set
		{
			if (value != _color)
			{
				_color = value;
				mDirty = true;
			}
		}
	}

	public Vector3 scale
	{
		get { return _scale; }
		set
		{
			if (value != _scale)
			{
				_scale = value;
				mDirty = true;
			}
		}
	}

	/// <summary>
	/// Mirrored left to right: a negative x scale.
	/// </summary>
	public bool FlipX
	{
		get { return _scale.x < 0; }
		set
		{
			Vector3 s = _scale;
			s.x = Mathf.Abs(s.x) * (value ? -1 : 1);
			scale = s;
		}
	}

	/// <summary>
	/// The id of the sprite shown, kept within the collection's ids.
	/// </summary>
	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			if (value != _spriteId)
			{
				int count = Collection.Count;
				value = count > 0 ? Mathf.Clamp(value, 0, count - 1) : 0;
				if (value != _spriteId)
				{
					_spriteId = value;
					mDirty = true;
				}
			}
		}
	}

	/// <summary>
	/// The drawing order among sprites of the same layer.
	/// </summary>
	public int SortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	/// <summary>
	/// Shows the sprite of that name (a new name gets an id of its own).
	/// </summary>
	public bool SetSprite(string spriteName)
	{
		SetSprite(Collection.GetSpriteIdByName(spriteName));
		return true;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		if (newCollection != null)
			Collection = newCollection;
		SetSprite(newSpriteId);
	}

	/// <summary>
	/// Shows the sprite of that name of another collection.
	/// </summary>
	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		if (newCollection != null)
			Collection = newCollection;
		return SetSprite(spriteName);
	}

	public int GetSpriteIdByName(string name)
	{
		return Collection.GetSpriteIdByName(name);
	}

	/// <summary>
	/// The definition of the sprite shown (null when the collection has none).
	/// </summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			tk2dSpriteCollectionData c = Collection;
			return c.IsValidSpriteId(_spriteId) ? c.spriteDefinitions[_spriteId] : null;
		}
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		return CurrentSprite;
	}

	void Awake()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null)
		{
			meshCollider = box;
			mHasCollider = true;
			mColliderCenter = box.center;
			mColliderSize = box.size;
		}
	}

	/// <summary>
	/// Rebuilds the sprite from its settings (here: marks it built; a tk2dSprite makes its collider again).
	/// </summary>
	public abstract void Build();

	protected void BuildCollider()
	{
		if (mHasCollider && meshCollider == null)
		{
			BoxCollider box = gameObject.AddComponent<BoxCollider>();
			box.center = mColliderCenter;
			box.size = mColliderSize;
			meshCollider = box;
		}
	}

	public virtual void ForceBuild()
	{
		Build();
	}
}
