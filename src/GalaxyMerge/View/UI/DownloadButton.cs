/*
 * Button that downloads its DownloadableObject on click and shows a loading, success or error
 * state with a status text. The loading icon spins while it is active. Three seconds after a
 * result, Update calls Start again, which clears every indicator.
 */
using SwiftGoogleSheetParser;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalaxyMerge.View.UI
{
    public class DownloadButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] Transform _loadingImg;
        [SerializeField] Transform _successImg;
        [SerializeField] Transform _errorImg;
        [SerializeField] DownloadableObject _downloadable;
        [SerializeField] TextMeshProUGUI _infoText;

        private float _loadedTime;
        private bool _loaded;

        void Start()
        {
            _successImg.gameObject.SetActive(false);
            _errorImg.gameObject.SetActive(false);
            _loadingImg.gameObject.SetActive(false);
            _infoText.text = "";
            _loaded = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _successImg.gameObject.SetActive(false);
            _errorImg.gameObject.SetActive(false);
            _loadingImg.gameObject.SetActive(true);
            // Clearing _loaded stops a reset timer left over from an earlier result from wiping
            // out this new attempt's spinner.
            _loaded = false;
            _downloadable.StartDownloading(OnDownloaded);
            _infoText.text = "downloading...";
        }

        void OnDownloaded(bool success)
        {
            _successImg.gameObject.SetActive(success);
            _errorImg.gameObject.SetActive(!success);
            _loadingImg.gameObject.SetActive(false);
            _loadedTime = Time.time;
            _loaded = true;

            _infoText.text = success ? "success!" : "error..";
        }

        void Update()
        {
            if(_loadingImg.gameObject.activeSelf)
            {
                // Rotates 180 degrees per second of frame time.
                _loadingImg.Rotate(Vector3.forward * Time.deltaTime * 180f);
            }

            // _loadedTime is set when the callback arrives; a result at time 10 is cleared on the
            // first frame at or after time 13.
            if(_loaded && Time.time - _loadedTime >= 3f)
            {
                Start();
            }
        }
    }
}
