/*
 * Runs one slot-style reel. Initialize turns weighted symbol entries into a pick list, fills one
 * pool of inactive instances per symbol, and lays out _NumElements rows. RollSequence then builds
 * a strip of symbol indices in _PendingElements and animates a fractional _RollProgress.
 * UpdateRollPosition turns each whole step into one row swap: it pools the row that leaves and
 * takes the next strip entry through _TargetStopIndex. Initialize must run before RollSequence,
 * and the result is read through GetCurrentElements once Rolling is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Roll : MonoBehaviour
{
    #region Datamembers

    #region Private Members

    /// <summary>
    /// True from the start of RollSequence until its animation ends, and exposed through Rolling,
    /// so callers can wait before reading the result or starting another roll.
    /// </summary>
    private bool _Rolling = false;

    #endregion

    #region Public Members

    /// <summary>
    /// One prefab per symbol. The array index is the symbol index used everywhere else: the pool
    /// queue index, the Id each instance gets, and the values in pRollData.
    /// </summary>
    public RollElement[] _RollElementPrefabs;
    /// <summary>
    /// Number of visible rows, and also the number of inactive instances created up front for each
    /// symbol.
    /// </summary>
    public int _NumElements = 5;
    /// <summary>
    /// Vertical distance between rows, in the reel's local units.
    /// </summary>
    public float _YOffset = 1f;
    /// <summary>
    /// When set, RollSequence drives progress the other way, so rows are swapped at the opposite
    /// end and the stop index moves in the opposite direction.
    /// </summary>
    public bool _ReverseRoll = false;

    #endregion

    #region Private Members

    /// <summary>
    /// Current rows with index 0 at the top. Every swap removes one row and inserts one, so the
    /// count stays _NumElements.
    /// </summary>
    private List<RollElement> _RollElements = new List<RollElement>();
    /// <summary>
    /// The part of a row the strip is shifted by. UpdateRollPosition keeps it between -0.5 and 0.5
    /// by turning whole steps into row swaps.
    /// </summary>
    private float _RollProgress = 0f;
    /// <summary>
    /// Where row 0 sits when progress is zero.
    /// </summary>
    private Vector3 _RollTopPos = Vector3.zero;

    #endregion

    #endregion

    #region Properties

    public bool Rolling
    {
        get { return _Rolling; }
    }

    #endregion

    #region Methods

    #region Unity Methods

    /// <summary>
    /// Uses the same centring as GenerateRollElements, so the editor boxes show where the rows will
    /// sit. With 5 rows and offset 1 the top is +2 (integer 5/2), giving boxes at 2, 1, 0, -1 and
    /// -2. With 4 rows the top is 1.5, giving boxes at 1.5, 0.5, -0.5 and -1.5.
    /// </summary>
    void OnDrawGizmos()
    {
        Vector3 pos = this.transform.position;
        if (_NumElements % 2 == 0)
        {
            pos += Vector3.up * (_YOffset * _NumElements * 0.5f - _YOffset * 0.5f);
        }
        else
        {
            pos += Vector3.up * _YOffset * (_NumElements / 2);
        }
        
        
        for (int i = 0; i < _NumElements; i++)
        {
            Gizmos.DrawWireCube(pos, new Vector3(1, 1, 0));
            pos.y -= _YOffset;
        }
    }

    #endregion

    /// <summary>
    /// In each pair, Key is the number shown on the symbol and Value is its weight. Pair i belongs
    /// to prefab i, so the array must not be longer than _RollElementPrefabs. The label is written
    /// onto the prefab itself, before GenerateElementPool clones it.
    /// </summary>
    public void Initialize(System.Collections.Generic.KeyValuePair<int, int>[] pRollProbability)
    {
        List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>();
        for (int i = 0; i < pRollProbability.Length; i++)
        {
            _RollElementPrefabs[i]._TextDisplay._Text = "@" + pRollProbability[i].Key;
            // Weights {3, 1} give the list [0, 0, 0, 1], so a uniform pick returns symbol 0 three
            // times out of four. A weight of 0 leaves a symbol out of random picks.
            for (int j = 0; j < pRollProbability[i].Value; j++)
            {
                // Add the value multiple times to make it more likely to roll,
                // we want 0 to be more likely to roll than 1 etc...
                list.Add(new KeyValuePair<int, int>(i, pRollProbability[i].Key));
            }
        }
        // Each entry's Key is the prefab index, which is what the random picks read. Its Value
        // keeps the number shown on the symbol.
        _RollList = list.ToArray();

        transform.localScale = Vector3.one;
        // The pools must exist before GenerateRollElements takes its first rows from them.
        GenerateElementPool();

        //Initialize individual elements
        GenerateRollElements();
    }

    /// <summary>
    /// Fills the first _NumElements rows from the top down, each with a weighted random pick. It
    /// also sets _RollTopPos, which UpdateRollPosition measures every row from.
    /// </summary>
    private void GenerateRollElements()
    {
        // Only the height of the reel's world position is kept. x and z are zeroed, and the result
        // then serves as a local offset for each row.
        _RollTopPos = transform.position;
        _RollTopPos.x = 0f;
        _RollTopPos.z = 0f;

        if (_NumElements % 2 == 0)
        {
            _RollTopPos += Vector3.up * (_YOffset * _NumElements * 0.5f - _YOffset * 0.5f);
        }
        else
        {
            _RollTopPos += Vector3.up * _YOffset * (_NumElements / 2);
        }

        Vector3 elementPos = _RollTopPos;

        //Create a temporary list of roll elements
        for (int i = 0; i < _NumElements; i++)
        {
            RollElement element = GetElement(_RollList[UnityEngine.Random.Range(0, _RollList.Length)].Key);

            element.transform.parent = transform;
            element.transform.localPosition = elementPos;

            _RollElements.Add(element);

            //for each element we add, we move the elements new pos down
            elementPos.y -= _YOffset;
        }
    }

    /// <summary>
    /// Reads pLength rows starting one below the top, moved down by _StopIndexOffset. With offset 0
    /// and length 3 it returns rows 1, 2 and 3. The value 1 + _StopIndexOffset + pLength must not
    /// exceed _NumElements.
    /// </summary>
    public RollElement[] GetCurrentElements(int pLength)
    {
        RollElement[] elementSet = new RollElement[pLength];
        for (int i = 0; i < pLength; i++)
        {
            elementSet[i] = _RollElements[i + 1 + _StopIndexOffset];
        }
        return elementSet;
    }

    /// <summary>
    /// Row pIndex of the result, with the same skip of one row plus _StopIndexOffset.
    /// </summary>
    public RollElement GetCurrentElement(int pIndex)
    {
        return _RollElements[1 + _StopIndexOffset + pIndex];
    }

    /// <summary>
    /// Symbol indices of the latest roll as passed to RollSequence. These are prefab indices, not
    /// the numbers shown.
    /// </summary>
    public int[] _CurrentRoll = new int[0];
    /// <summary>
    /// Extra rows skipped below row 1 when GetCurrentElements and GetCurrentElement read the
    /// result.
    /// </summary>
    public int _StopIndexOffset;
    /// <summary>
    /// Strip of symbol indices the reel scrolls through, rebuilt on every roll.
    /// </summary>
    private List<int> _PendingElements = new List<int>();
    /// <summary>
    /// Weighted pick list from Initialize. A uniform pick of one entry gives a symbol with
    /// probability proportional to its weight.
    /// </summary>
    private KeyValuePair<int, int>[] _RollList;
    /// <summary>
    /// Index in _PendingElements of the next symbol to enter the reel. It moves by one on every row
    /// swap.
    /// </summary>
    private int _TargetStopIndex = 0;
    /// <summary>
    /// Number of random symbols placed before the strip and again after it, so the stop index can
    /// move either way without leaving the list.
    /// </summary>
    public int _ExtraElements = 100;
    /// <summary>
    /// Number of random symbols scrolled past before the result. A forward roll takes
    /// _NormalRollElements + 1 row steps.
    /// </summary>
    public int _NormalRollElements = 50;
    /// <summary>
    /// Maps elapsed fraction (0 to 1) onto travel fraction. Its value at 1 decides where the strip
    /// stops, so a curve that ends at 1 lands exactly on the target.
    /// </summary>
    public AnimationCurve _RollCurve;

    /// <summary>
    /// Run this with StartCoroutine and wait until Rolling is false. pRollData holds the symbol
    /// indices that should land in the result rows.
    /// </summary>
    public IEnumerator RollSequence(int[] pRollData)
    {
        _Rolling = true;
        _CurrentRoll = pRollData;

        #region Roll Code

        //Set data
        _PendingElements.Clear();

        //Init (random roll)
        for (int i = 0; i < _ExtraElements; i++)
        {
            _PendingElements.Add(_RollList[UnityEngine.Random.Range(0, _RollList.Length)].Key);
        }

        //normal roll
        for (int i = 0; i < _NormalRollElements; i++)
        {
            _PendingElements.Add(_RollList[UnityEngine.Random.Range(0, _RollList.Length)].Key);
        }

        // Appended back to front, because inserting at the top takes entries in increasing index
        // order and the last one entered ends up highest.
        for (int i = _CurrentRoll.Length - 1; i >= 0; i--)
        {
            _PendingElements.Add(_CurrentRoll[i]);
        }

        //extra roll
        for (int i = 0; i < _ExtraElements; i++)
        {
            _PendingElements.Add(_RollList[UnityEngine.Random.Range(0, _RollList.Length)].Key);
        }

        // Worked forward with 5 rows, 3 results and E = _ExtraElements: the stop index starts at E
        // + 3. The N + 1 steps insert entries E + 3 through E + N + 3, so rows 1, 2 and 3 end up
        // showing pRollData[0], [1] and [2]. GetCurrentElements(3) reads exactly these rows with
        // offset 0.
        _TargetStopIndex = _ExtraElements + _NumElements - 2;

        //Animate float
        float p = 0;

        float startProgress = 0;
        // Progress is counted in rows: one step per normal symbol, plus one.
        float targetProgress = _NormalRollElements + 1;

        if (_ReverseRoll)
        {
            // Reverse negates the distance and moves it by _NumElements + 1. With 50 normal
            // symbols and 5 rows the target is -51 + 6 = -45.
            targetProgress *= -1;

            targetProgress += _NumElements + 1;
        }

        float oldProgress = startProgress;

        while (p < 1)
        {
            // p grows by 0.08 per second, so a spin lasts 12.5 seconds whatever the frame rate.
            // The clamp stops the curve from being sampled past 1.
            p += Time.deltaTime * 0.08f;

            if (p > 1)
            {
                p = 1;
            }

            float cProgress = EaseType.Lerp(startProgress, targetProgress, _RollCurve.Evaluate(p));
            // Only the change since the last frame is added. _RollProgress is trimmed on every
            // swap, yet it still builds up the full eased travel.
            float delta = cProgress - oldProgress;
            _RollProgress += delta;

            UpdateRollPosition();

            oldProgress = cProgress;

            yield return null;
        }

        UpdateRollPosition();
		
		_Rolling = false;

        #endregion
    }

    /// <summary>
    /// The while loops, rather than single checks, let one long frame swap several rows.
    /// </summary>
    private void UpdateRollPosition()
    {
        //Go through and update everything
        while (_RollProgress > 0.5f)
        {
            //Remove Last Element
            RollElement destroyElement = _RollElements[_NumElements - 1];
            _RollElements.RemoveAt(_NumElements - 1);
            PoolElement(destroyElement);

            //Add New Element to beginning
            _RollElements.Insert(0, GetElement( _PendingElements[_TargetStopIndex]));

            // Lowering progress by one keeps the picture continuous. At 0.5, row 0 sat at top -
            // 0.5. After the swap that element is row 1, at top + 0.5 - 1, the same height. The
            // new element appears half a row above the top.
            _RollProgress -= 1;
            if (_ReverseRoll)
            {
                --_TargetStopIndex;
            }
            else
            {
                ++_TargetStopIndex;
            }

            AudioManager.Instance.PlaySound("success", 2, 40);
        }

        // Backward steps mirror the forward ones: the top row goes back to its pool, and the entry
        // _NumElements + 1 places behind the stop index is added at the bottom.
        while (_RollProgress < -0.5f)
        {
            //Remove first Element
            RollElement destroyElement = _RollElements[0];
            _RollElements.RemoveAt(0);
            PoolElement(destroyElement);

            //Add New Element to end
            _RollElements.Add( GetElement(_PendingElements[_TargetStopIndex - _NumElements - 1]));

            _RollProgress += 1;
            if (_ReverseRoll)
            {
                ++_TargetStopIndex;
            }
            else
            {
                --_TargetStopIndex;
            }

            AudioManager.Instance.PlaySound("success", 0.5f, 60);
        }

        //update positions
        for (int i = 0; i < _NumElements; i++)
        {
            // Row i sits i offsets below the top, with the whole strip moved down by the
            // fractional progress. With offset 1 and progress 0.3, row 2 is at top - 2.3.
            _RollElements[i].transform.localPosition = new Vector3(0, _RollTopPos.y - _RollProgress*_YOffset - (i * _YOffset), 0);
        }
    }

    /// <summary>
    /// One queue of inactive instances per prefab index, filled by GenerateElementPool.
    /// </summary>
    private List<Queue<RollElement>> _ElementPool = new List<Queue<RollElement>>();

    private RollElement GetElement(int pIndex)
    {
        if (_ElementPool[pIndex].Count == 0)
        {
            RollElement element = ((GameObject)Instantiate(_RollElementPrefabs[pIndex].gameObject)).GetComponent<RollElement>();
            element.transform.parent = transform;
            element.Initialize(pIndex);
            return element;
        }
        RollElement pooled = _ElementPool[pIndex].Dequeue();
        pooled.gameObject.SetActiveRecursively(true);
        return pooled;
    }

    /// <summary>
    /// Sends an element back to the queue named by its Id, which Initialize set to its prefab
    /// index. The element is deactivated but stays parented to the reel.
    /// </summary>
    private void PoolElement(RollElement pElement)
    {
        pElement.gameObject.SetActiveRecursively(false);
        _ElementPool[pElement.Id].Enqueue(pElement);
    }

    /// <summary>
    /// Creates _NumElements inactive clones per symbol. Each is initialized with its prefab index
    /// so PoolElement can send it back to the right queue.
    /// </summary>
    private void GenerateElementPool()
    {
        for (int i = 0; i < _RollElementPrefabs.Length; i++)
        {
            Queue<RollElement> list = new Queue<RollElement>();
            for (int j = 0; j < _NumElements; j++)
            {
                RollElement element = ((GameObject)Instantiate(_RollElementPrefabs[i].gameObject)).GetComponent<RollElement>();

                element.transform.parent = transform;
                element.Initialize(i);
                element.gameObject.SetActiveRecursively(false);

                list.Enqueue(element);
            }
            _ElementPool.Add(list);
        }
    }

    #endregion
}
