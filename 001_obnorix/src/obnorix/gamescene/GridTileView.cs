using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace obnorix.gamescene
{
    /// <summary>
    /// One cell of the letter grid. Tiles are pooled: Setup gives a tile its letter and cell,
    /// Destroy hands it back to GamePoolManager. Its transform position is the cell centre in
    /// world units, which is what GridData.GetTileAtTouch measures against sizeX and sizeY.
    /// </summary>
    public class GridTileView : MonoBehaviour
    {
        /// <summary>
        /// World size of one cell, shared by all tiles; GridView sets it when it lays out a grid.
        /// </summary>
        public static float sizeX = 1f;
        public static float sizeY = 1f;

        public TextMesh label;
        public GameObject detectiveFace;
        public Animator faceAnimator;

        [HideInInspector] public int row;
        [HideInInspector] public int column;
        [HideInInspector] public bool isDetective;
        [HideInInspector] public bool revealed;
        [HideInInspector] public bool touched;
        [HideInInspector] public bool selected;

        /// <summary>
        /// The letter in lower case, as words are compared; '-' marks an empty cell.
        /// </summary>
        public char TypeChar { get; private set; }

        static Color COLOR_DEFAULT = new Color32(255, 255, 255, 255);
        static Color COLOR_SELECTED = new Color32(255, 173, 12, 255);
        static Color COLOR_REVEALED = new Color32(132, 204, 31, 255);
        static Color COLOR_WRONG = new Color32(191, 17, 33, 255);
        static Color COLOR_DUPLICATE = new Color32(255, 161, 2, 255);

        private Vector3 baseScale = Vector3.one;

        /// <summary>
        /// Clears everything a pooled tile kept from its last grid; empty cells stay inactive so a
        /// touch on them finds nothing.
        /// </summary>
        public void Setup(char letter, int column, int row)
        {
            StopAllCoroutines();
            TypeChar = char.ToLowerInvariant(letter);
            this.column = column;
            this.row = row;
            selected = false;
            revealed = false;
            touched = false;
            HideDetective();
            baseScale = transform.localScale;

            if (label == null)
            {
                GameObject go = new GameObject("label");
                go.transform.SetParent(transform, false);
                label = go.AddComponent<TextMesh>();
            }
            label.text = letter == '-' ? string.Empty : char.ToUpperInvariant(letter).ToString();
            UpdateColor();
            gameObject.SetActive(letter != '-');
        }

        /// <summary>
        /// Deselecting after a found word (target or extra) gives the tile a short pop.
        /// </summary>
        public void Select(bool selected, bool targetWord = false, bool extraWord = false)
        {
            this.selected = selected;
            UpdateColor();
            if (!selected && (targetWord || extraWord))
            {
                Pop(targetWord ? 1.3f : 1.15f);
            }
        }

        /// <summary>
        /// Marks the letter as shown by a clue.
        /// </summary>
        public void Reveal()
        {
            revealed = true;
            UpdateColor();
        }

        public void ResetReveal()
        {
            revealed = false;
            UpdateColor();
        }

        /// <summary>
        /// Grows the tile from nothing to its laid-out size after the delay.
        /// </summary>
        public void AnimateIn(float delay)
        {
            transform.localScale = Vector3.zero;
            transform.DOScale(baseScale, 0.2f).SetDelay(delay);
        }

        public void ShowWrong()
        {
            Flash(COLOR_WRONG);
        }

        public void ShowRepeat()
        {
            Flash(COLOR_DUPLICATE);
        }

        public void ShowAsDetective()
        {
            if (!isDetective)
            {
                SoundsManagerView.Instance.PlayShowDetective();
            }
            isDetective = true;
            if (detectiveFace != null)
            {
                detectiveFace.SetActive(true);
            }
            PlayAnimation(FACE_TYPE.Neutral);
        }

        public void HideDetective()
        {
            isDetective = false;
            if (detectiveFace != null)
            {
                detectiveFace.SetActive(false);
            }
        }

        public bool IsTileShowingDetective()
        {
            return isDetective && (detectiveFace == null || detectiveFace.activeSelf);
        }

        public void PlayAnimation(FACE_TYPE face)
        {
            if (faceAnimator != null && faceAnimator.isInitialized)
            {
                faceAnimator.SetTrigger("Show" + face);
            }
        }

        /// <summary>
        /// Glides to a world position over the given seconds.
        /// </summary>
        public void MoveTo(Vector3 position, float duration)
        {
            StartCoroutine(Move(position, duration));
        }

        public void MoveMurderer(Vector2 position, float duration)
        {
            MoveTo(new Vector3(position.x, position.y, transform.position.z), duration);
        }

        public void SortMurderer()
        {
            TileSorter sorter = GetComponent<TileSorter>();
            if (sorter != null)
            {
                sorter.SortForMurder();
            }
        }

        /// <summary>
        /// Drops the selection and clue marks once the tile leaves play.
        /// </summary>
        public void HandleAnimationDone()
        {
            selected = false;
            revealed = false;
            UpdateColor();
        }

        public void Destroy()
        {
            StopAllCoroutines();
            transform.localScale = baseScale;
            if (GamePoolManager.instance != null)
            {
                GamePoolManager.instance.Store(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private IEnumerator Move(Vector3 target, float duration)
        {
            Vector3 start = transform.position;
            float time = 0;
            while (time < duration)
            {
                time += Time.deltaTime;
                float t = Mathf.Min(time / duration, 1f);
                transform.position = start + (target - start) * t;
                yield return null;
            }
            transform.position = target;
        }

        private void Pop(float scale)
        {
            transform.localScale = baseScale;
            transform.DOScale(baseScale * scale, 0.15f).SetLoops(2, LoopType.Yoyo);
        }

        private void Flash(Color color)
        {
            label.color = color;
            transform.localScale = baseScale;
            transform.DOScale(baseScale * 0.85f, 0.08f).SetLoops(4, LoopType.Yoyo).OnComplete(UpdateColor);
        }

        private void UpdateColor()
        {
            if (label == null)
            {
                return;
            }
            label.color = selected ? COLOR_SELECTED : (revealed ? COLOR_REVEALED : COLOR_DEFAULT);
        }
    }
}
