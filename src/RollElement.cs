/*
 * A single reel symbol. It keeps the prefab index it was created from, plus the local rotation and
 * scale captured when Initialize runs. Highlight is an empty virtual hook for subclasses.
 */
using UnityEngine;

public class RollElement : MonoBehaviour 
{
    #region Datamembers
    #region Protected Members

    protected Vector3 _StartRotation;
    protected Vector3 _StartScale;

    #endregion

    #region Private Members
    /// <summary>
    /// Stays -1 until Initialize. Roll uses it to choose the pool queue.
    /// </summary>
    private int _Id = -1;
    #endregion
    #endregion

    #region Properties

    public int Id
    {
        get { return _Id; } 
    }

    #endregion

    #region Methods
    public void Initialize(int pId)
    {
        _Id = pId;
	    _StartRotation = transform.localRotation.eulerAngles;
        _StartScale = transform.localScale;
    }
    public MyDynamicFont _TextDisplay;
    public virtual void Highlight()
    {

    }
    #endregion
}
