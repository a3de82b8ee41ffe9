/*
 * Reads a photographed optical answer form from the device camera, scores it and reports the
 * result. init opens a camera and, once the first frame arrives, allocates the OpenCV buffers.
 * Update then converts each new frame to an RGBA Mat and looks for four small corner squares. When
 * all four are found it warps the form to a width×height view and passes it through several steps:
 * KeyPoints_Frs sets secOK, the Answers dispatcher runs an AnswersN reader that fills each area's
 * OKUNAN_DEGER and points, and KTT scores each section. A result is accepted only when kontrol
 * sees the same answers on two reads in a row; OnResultButton later saves the per-section results
 * to PlayerPrefs and sends them through verigonder, whose WaitForRequest updates the send panel.
 */
using System.Collections;
using System.Collections.Generic;
using OpenCVForUnity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.Networking;
using LitJson;

namespace OpenCVForUnitySample
{
    /// <summary>
    /// OpticalFlow Sample
    /// https://github.com/opencv/opencv/blob/master/samples/cpp/tutorial_code/video/optical_flow/optical_flow.cpp
    /// </summary>
    public class YgsOpticalFlowSample : MonoBehaviour
    {

        /// <summary>
        /// Plays the feedback after a read: SpeechPlay when mydata.speechActive is set, otherwise
        /// BipPlay, with 1 for an accepted form and 2 when no test matches the number read.
        /// </summary>
        public soundPlayer sp;

        public Image imgIsim;
        /// <summary>
        /// Rebuilt with ListeyiOlustur when a form is accepted.
        /// </summary>
        public ListView lv;

        /// <summary>
        /// Result popup group; Update makes it visible and clickable after an accepted read, and
        /// OnNewButton hides it again.
        /// </summary>
        public CanvasGroup cv;
        /// <summary>
        /// Start shows exactly one of cvListe and cvPuan, depending on mydata.Ogrenci.
        /// </summary>
        public CanvasGroup cvListe;
        public CanvasGroup cvPuan;

        /// <summary>
        /// Status text: cleared on success and on a new scan, and given the error message when a
        /// test is not found or the form type cannot be read.
        /// </summary>
        public Text mText;

        /// <summary>
        /// Send panel widgets driven by openGonderPanel, tekrarGonder and WaitForRequest; the
        /// button groups are toggled by both alpha and blocksRaycasts, so a hidden button cannot
        /// take clicks.
        /// </summary>
        public Text txtStatusGonder;
        public CanvasGroup cvLoading;
        public CanvasGroup cvGonderildi;
        public CanvasGroup cvYeniBtn;
        public CanvasGroup cvTekrarGonderBtn;
        public CanvasGroup cvGonderPanel;
        public Image gonderildiImg;

        /// <summary>
        /// sayiciKareler is read only in Update's partial-detection branch, where reaching 10
        /// clears the kept bottom-left corner.
        /// </summary>
        private int sayiciKareler = 0;
        private int sayiciSecurity = 0;
        private int sayiciData = 0;
        private int sayiciTestNo = 0;
        private int sayim = 0;
        /// <summary>
        /// Radius in pixels of the circles KTT draws around marks; Answers sets it per form type,
        /// from 7 for the widest grid down to 2 for the densest.
        /// </summary>
        private int circleSize = 1;

        /// <summary>
        /// Source of the form type record looked up by code and of the Test record looked up by the
        /// number read from the form.
        /// </summary>
        private DatabaseManager dbManager = new DatabaseManager();

        /// <summary>
        /// Chooses the visible panel, caps the frame rate and starts camera setup; Update does
        /// nothing until init has set initDone.
        /// </summary>
        void Start()
        {           
            if (mydata.Ogrenci)
            {
                cvListe.alpha = 0f;
                cvPuan.alpha = 1f;
            }
            else
            {
                cvListe.alpha = 1f;
                cvPuan.alpha = 0f;
            }

            // At 20 frames per second, Update runs the detection pipeline at most 20 times a
            // second.
            Application.targetFrameRate = 20;
           
            // Setup is a coroutine because it must wait frame by frame for the camera's first real
            // image before it can size buffers.
            StartCoroutine(init());
            
        }
       
        
        /// <summary>
        /// Corner slots filled by Update's contour search: p1 for the bottom-left square, p2
        /// top-left, p3 bottom-right, p4 top-right. Each stores the square's corner that faces the
        /// inside of the form. p5 and p6 are only reset and counted.
        /// </summary>
        private Point p1Point = null;
        private Point p2Point = null;
        private Point p3Point = null;
        private Point p4Point = null;
        private Point p5Point = null;
        private Point p6Point = null;
        /// <summary>
        /// Texture holding the warped form after a read; Update destroys and recreates it for each
        /// complete corner set, so the previous texture is freed.
        /// </summary>
        Texture2D resultImage;
        /// <summary>
        /// Requested camera size, and also the size of the warp target in Update: the inner corners
        /// are mapped onto a width×height rectangle, and every fixed probe coordinate in
        /// KeyPoints_Frs and the Answers readers is laid out for 320×240.
        /// </summary>
        private int width = 320;
        private int height = 240;

        /// <summary>
        /// The number gff.
        /// </summary>
        private int iGFFTMax = 40;

        /// <summary>
        /// The color red.
        /// </summary>
        private Scalar colorRed = new Scalar(255, 0, 0, 255);

        /// <summary>
        /// The i line thickness.
        /// </summary>
        private int iLineThickness = 3;

        /// <summary>
        /// Active camera stream; it stays null until init picks a device, and on a re-run its
        /// non-null state tells init to release the previous buffers first.
        /// </summary>
        WebCamTexture webCamTexture;
        WebCamDevice webCamDevice;
        /// <summary>
        /// Scratch pixel buffer of one camera frame, reused by every Mat-to-texture and
        /// camera-to-Mat conversion.
        /// </summary>
        Color32[] colors;
        /// <summary>
        /// Facing that init prefers; if no device matches it, the first device is used.
        /// </summary>
        public bool shouldUseFrontFacing;

        /// <summary>
        /// Current frame after flipping; the warp reads from this copy, on which nothing is drawn.
        /// </summary>
        private Mat rgbaMat;

        private Mat isim;
        /// <summary>
        /// Preview copy of the frame: guide boxes and found squares are drawn on it, so overlays
        /// never reach the image that is warped.
        /// </summary>
        private Mat rgbaMat2;
        private Mat rgbaMat3;

        private Mat optik90degree;        

        /// <summary>
        /// Holds the grayscale-then-thresholded frame used for the contour search; it is
        /// overwritten every frame.
        /// </summary>
        private Mat matOpFlowThis;
        private Mat matOpFlowPrev;        
        private MatOfPoint MOPcorners;
        private MatOfPoint2f mMOP2fptsThis;
        private MatOfPoint2f mMOP2fptsPrev;
        private MatOfPoint2f mMOP2fptsSafe;
        private MatOfByte mMOBStatus;
        private MatOfFloat mMOFerr;

        /// <summary>
        /// Preview texture; rgbaMat2 is copied into it on every pass that does not complete a
        /// corner set.
        /// </summary>
        Texture2D texture;

        /// <summary>
        /// Gate for Update; it becomes true only after init has allocated every buffer from the
        /// first real frame.
        /// </summary>
        bool initDone = false;

        /// <summary>
        /// Last orientation seen; Update calls updateLayout when Screen.orientation differs from
        /// it.
        /// </summary>
        ScreenOrientation screenOrientation;

        /// <summary>
        /// Result of KeyPoints_Frs for the current warped frame. Update reads it right after
        /// starting that coroutine and sets it back to false after handling a read.
        /// </summary>
        bool secOK = false;

        /// <summary>
        /// Filled once, from the first frame that Update processes.
        /// </summary>
        Color32[] c;
        Color32[] c2;

        /// <summary>
        /// Frame size read right after Play. On some devices this is not yet the final size, so
        /// init sizes the buffers inside its wait loop instead.
        /// </summary>
        private int W;
        private int H;

        bool isQuit = false;

        public string LastResult;

        private bool shouldEncodeNow = false;

        public Image OptikImage;

        /// <summary>
        /// Opens a camera and waits for its first frame. It then allocates every Mat, texture and
        /// pixel buffer at the real frame size, lays out the quad, and sets initDone last.
        /// </summary>
        private IEnumerator init()
        {
            // On a re-run, stops the old stream and releases the native memory of the previous
            // run's Mats before new ones are allocated.
            if (webCamTexture != null)
            {
                webCamTexture.Stop();
                initDone = false;

                isim.Dispose();
                rgbaMat.Dispose();
                rgbaMat2.Dispose();
                rgbaMat3.Dispose();                
                matOpFlowThis.Dispose();
                matOpFlowPrev.Dispose();
                MOPcorners.Dispose();
                mMOP2fptsThis.Dispose();
                mMOP2fptsPrev.Dispose();
                mMOP2fptsSafe.Dispose();
                mMOBStatus.Dispose();
                mMOFerr.Dispose();
            }

            // Checks how many and which cameras are available on the device
            for (int cameraIndex = 0; cameraIndex < WebCamTexture.devices.Length; cameraIndex++)
            {
                // Takes the first device whose facing matches shouldUseFrontFacing; the break
                // keeps later matches from replacing it.
                if (WebCamTexture.devices[cameraIndex].isFrontFacing == shouldUseFrontFacing)
                {
                    Debug.Log(cameraIndex + " name " + WebCamTexture.devices[cameraIndex].name + " isFrontFacing " + WebCamTexture.devices[cameraIndex].isFrontFacing);
                    webCamDevice = WebCamTexture.devices[cameraIndex];
                    // 320×240 is only a request to the device; the size actually delivered is read
                    // once the first frame has arrived.
                    webCamTexture = new WebCamTexture(webCamDevice.name, width, height);
                    break;
                }

            }

            // Fallback for when no device has the wanted facing.
            if (webCamTexture == null)
            {
                webCamDevice = WebCamTexture.devices[0];
                webCamTexture = new WebCamTexture(webCamDevice.name, width, height);
            }

            Debug.Log("width " + webCamTexture.width + " height " + webCamTexture.height + " fps " + webCamTexture.requestedFPS);

            // Starts the camera
            webCamTexture.Play();

            W = webCamTexture.width;
            H = webCamTexture.height;

            while (true)
            {
                //If you want to use webcamTexture.width and webcamTexture.height on Awake(), you should check “webcamTexture.didUpdateThisFrame” == true.
                //Otherwise, you'll get 160x120 in WebCamTexture on Android device.
                if (webCamTexture.didUpdateThisFrame)
                {
                    Debug.Log("width " + webCamTexture.width + " height " + webCamTexture.height + " fps " + webCamTexture.requestedFPS);
                    Debug.Log("videoRotationAngle " + webCamTexture.videoRotationAngle + " videoVerticallyMirrored " + webCamTexture.videoVerticallyMirrored + " isFrongFacing " + webCamDevice.isFrontFacing);

                    // Buffers are sized from the frame size, which is now valid: colors and both
                    // textures by width×height, and rgbaMat with rows equal to the height and
                    // columns equal to the width.
                    colors = new Color32[webCamTexture.width * webCamTexture.height];

                    isim = new Mat(200, 30, CvType.CV_8UC4);

                    rgbaMat = new Mat(webCamTexture.height, webCamTexture.width, CvType.CV_8UC4);

                    rgbaMat2 = new Mat();
                    rgbaMat3 = new Mat();

                    matOpFlowThis = new Mat();
                    matOpFlowPrev = new Mat();
                    MOPcorners = new MatOfPoint();
                    mMOP2fptsThis = new MatOfPoint2f();
                    mMOP2fptsPrev = new MatOfPoint2f();
                    mMOP2fptsSafe = new MatOfPoint2f();
                    mMOBStatus = new MatOfByte();
                    mMOFerr = new MatOfFloat();

                    texture = new Texture2D(webCamTexture.width, webCamTexture.height, TextureFormat.RGBA32, false);
                    resultImage = new Texture2D(webCamTexture.width, webCamTexture.height, TextureFormat.RGBA32, false);


                    c2 = new Color32[webCamTexture.width * webCamTexture.height];

                    // The quad shows the preview texture until a read replaces it with
                    // resultImage.
                    gameObject.GetComponent<Renderer>().material.mainTexture = texture;

                    updateLayout();

                    screenOrientation = Screen.orientation;

                    // Set only after every buffer exists, so Update never runs on a partly built
                    // set.
                    initDone = true;

                    break;
                }
                else
                {
                    yield return 0;
                }
            }

        }

        /// <summary>
        /// Sizes and rotates the preview quad to fit the camera image, then sets the main camera's
        /// orthographic size so the image fits the screen; called from init and whenever the screen
        /// orientation changes.
        /// </summary>
        private void updateLayout()
        {
            gameObject.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            // One world unit per camera pixel, so the orthographic sizes below are in pixels.
            gameObject.transform.localScale = new Vector3(webCamTexture.width, webCamTexture.height, 1);
            // A 90 or 270 degree sensor image is turned −90 degrees about z so the preview stands
            // upright.
            if (webCamTexture.videoRotationAngle == 90 || webCamTexture.videoRotationAngle == 270)
                gameObject.transform.eulerAngles = new Vector3(0, 0, -90);

            float width = 0;
            float height = 0;
            // Width and height are the displayed extents, swapped for 90 and 270 so the fit uses
            // the rotated image; any other angle leaves both at 0.
            if (webCamTexture.videoRotationAngle == 90 || webCamTexture.videoRotationAngle == 270)
            {
                width = gameObject.transform.localScale.y;
                height = gameObject.transform.localScale.x;
            }
            else if (webCamTexture.videoRotationAngle == 0 || webCamTexture.videoRotationAngle == 180)
            {
                width = gameObject.transform.localScale.x;
                height = gameObject.transform.localScale.y;
            }
            // When the width is the tighter fit, the half-height is chosen so the full width spans
            // the screen; otherwise the full height fills it. Example: a 320×240 image at angle 0
            // on a 1080×1920 screen gives 3.375 < 8, so the size is 320×1920/1080/2 ≈ 284.4.
            float widthScale = (float)Screen.width / width;
            float heightScale = (float)Screen.height / height;
            if (widthScale < heightScale)
            {
                // An 800-pixel-wide screen uses the fixed ratio 1280/720 instead of its own
                // height/width ratio.
                if (Screen.width == 800)
                {
                    Camera.main.orthographicSize = width * 1280 / 720 / 2;
                }
                else
                {
                    Camera.main.orthographicSize = (width * (float)Screen.height / (float)Screen.width) / 2;
                }
            }
            else
            {
                // Height-limited case: half the image height fills the view vertically.
                Camera.main.orthographicSize = height / 2;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Runs once per frame. It does nothing before init finishes, re-lays out the quad on
            // an orientation change, and processes only frames on which the camera delivered new
            // pixels.
            if (!initDone)
                return;

            if (screenOrientation != Screen.orientation)
            {
                screenOrientation = Screen.orientation;
                updateLayout();
            }

            // didUpdateThisFrame keeps the same camera image from being processed twice; it also
            // stops processing once the camera is stopped after a read.
            if (webCamTexture.didUpdateThisFrame)
            {

                if (c == null)
                {
                    c = webCamTexture.GetPixels32();
                }

                // Copies the camera pixels into rgbaMat through the shared colors buffer.
                Utils.webCamTextureToMat(webCamTexture, rgbaMat, colors);

                // Flip code 1 mirrors left-right, 0 mirrors top-bottom, and −1 does both, which is
                // a 180-degree turn. The front camera is mirrored on one axis at each of the four
                // angles. The back camera is turned 180 degrees at 180 and 270 and left as it is
                // at 0 and 90.
                if (webCamDevice.isFrontFacing)
                {
                    if (webCamTexture.videoRotationAngle == 0)
                    {
                        Core.flip(rgbaMat, rgbaMat, 1);
                    }
                    else if (webCamTexture.videoRotationAngle == 90)
                    {
                        Core.flip(rgbaMat, rgbaMat, 0);
                    }
                    if (webCamTexture.videoRotationAngle == 180)
                    {
                        Core.flip(rgbaMat, rgbaMat, 0);
                    }
                    else if (webCamTexture.videoRotationAngle == 270)
                    {
                        Core.flip(rgbaMat, rgbaMat, 1);
                    }
                }
                else
                {
                    if (webCamTexture.videoRotationAngle == 180)
                    {
                        Core.flip(rgbaMat, rgbaMat, -1);
                    }
                    else if (webCamTexture.videoRotationAngle == 270)
                    {
                        Core.flip(rgbaMat, rgbaMat, -1);
                    }
                }

                // Overlays go on rgbaMat2 and thresholding on matOpFlowThis, so rgbaMat stays
                // unmarked for the warp.
                rgbaMat.copyTo(rgbaMat2);

                // The square search runs only while mydata.yeniOptik is set; otherwise the frame
                // is only previewed.
                if (mydata.yeniOptik == true)
                {
                    //draw edge lines on rgba
                    Imgproc.rectangle(rgbaMat2, new Point(rgbaMat.size().width - 70, 0), new Point(rgbaMat.size().width - 1, 70), new Scalar(255, 0, 0, 255), 1);
                    // The four 70-pixel boxes outline the same corner regions that the slot tests
                    // below accept.
                    Imgproc.rectangle(rgbaMat2, new Point(0, 0), new Point(70, 70), new Scalar(255, 0, 0, 255), 1);
                    Imgproc.rectangle(rgbaMat2, new Point(70, rgbaMat.size().height - 70), new Point(0, rgbaMat.size().height - 1), new Scalar(255, 0, 0, 255), 1);
                    Imgproc.rectangle(rgbaMat2, new Point(rgbaMat.size().width - 70, rgbaMat.size().height - 70), new Point(rgbaMat.size().width - 1, rgbaMat.size().height - 1), new Scalar(255, 0, 0, 255), 1);

                    //convert to grayscale then threshold
                    Imgproc.cvtColor(rgbaMat, matOpFlowThis, Imgproc.COLOR_RGBA2GRAY);

                    // Mean-based adaptive threshold with a 61-pixel neighbourhood and offset 20.
                    // THRESH_BINARY_INV sets a pixel to 255 only when it is at least 20 levels
                    // darker than its local mean, so dark printed squares turn white for
                    // findContours despite uneven lighting.
                    int maxValue = 255;

                    int blockSize = 61;

                    int meanOffset = 20;

                    Imgproc.adaptiveThreshold(matOpFlowThis, matOpFlowThis, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);

                    //find the small squares in the corners
                    List<MatOfPoint> contours = new List<MatOfPoint>();
                    // RETR_LIST returns every contour without a hierarchy, so inner and outer
                    // outlines are tested alike; the new Mat only receives the unused hierarchy.
                    Imgproc.findContours(matOpFlowThis, contours, new Mat(), Imgproc.RETR_LIST, Imgproc.CHAIN_APPROX_SIMPLE);

                    for (int i = 0; i < contours.Count; i++)
                    {
                        MatOfPoint contour = contours[i];
                        MatOfPoint2f contour2f = new MatOfPoint2f(contour.toArray());

                        MatOfPoint2f approxCurve = new MatOfPoint2f();
                        // A 3-pixel tolerance simplifies each outline to a polygon; only polygons
                        // with 4 vertices are treated as square candidates.
                        Imgproc.approxPolyDP(contour2f, approxCurve, 3.0, true);

                        int vertices = (int)approxCurve.total();
                        if (vertices == 4)
                        {
                            MatOfPoint points = new MatOfPoint(approxCurve.toArray());

                            OpenCVForUnity.Rect rects = Imgproc.boundingRect(points);

                            // Keeps only bounding boxes between 6 and 14 pixels in both width and
                            // height.
                            if (rects.width < 15 && rects.height < 15 && rects.width > 5 && rects.height > 5)
                            {
                                // Skips candidates whose left edge is more than 130 pixels from
                                // both sides; at a width of 320 this rejects x from 131 to 189.
                                if (rects.x > 130 && rects.x < rgbaMat.width() - 130)
                                    continue;

                                // Each slot takes the first qualifying square in its region, and
                                // the null check then locks it, so later contours cannot move it.
                                // Bottom-left region: right edge within the first 70 columns and
                                // top edge within the last 70 rows; the stored point is the
                                // square's top-right corner.
                                if (p1Point == null)
                                    if (rects.x + rects.width < 70 && rects.y > matOpFlowThis.height() - 70)
                                    {
                                        p1Point = new Point(rects.x + rects.width, rects.y);
                                        Imgproc.rectangle(rgbaMat2, new Point(rects.x, rects.y), new Point(rects.x + rects.width, rects.y + rects.height), new Scalar(255, 0, 0, 255), 2);
                                    }

                                // Top-left region: the box ends within the first 70 columns and
                                // rows; the stored point is its bottom-right corner.
                                if (p2Point == null)
                                    if (rects.x + rects.width < 70 && rects.y + rects.height < 70)
                                    {
                                        p2Point = new Point(rects.x + rects.width, rects.y + rects.height);
                                        Imgproc.rectangle(rgbaMat2, new Point(rects.x, rects.y), new Point(rects.x + rects.width, rects.y + rects.height), new Scalar(255, 0, 0, 255), 2);
                                    }

                                // Bottom-right region: left edge in the last 70 columns and top
                                // edge in the last 70 rows; the stored point is its top-left
                                // corner.
                                if (p3Point == null)
                                    if (rects.x > matOpFlowThis.width() - 70 && rects.y > matOpFlowThis.height() - 70)
                                    {
                                        p3Point = new Point(rects.x, rects.y);
                                        Imgproc.rectangle(rgbaMat2, new Point(rects.x, rects.y), new Point(rects.x + rects.width, rects.y + rects.height), new Scalar(255, 0, 0, 255), 2);
                                    }

                                // Top-right region: left edge in the last 70 columns and bottom
                                // edge within the first 70 rows; the stored point is its
                                // bottom-left corner.
                                if (p4Point == null)
                                    if (rects.x > matOpFlowThis.width() - 70 && rects.y + rects.height < 70)
                                    {
                                        p4Point = new Point(rects.x, rects.y + rects.height);
                                        Imgproc.rectangle(rgbaMat2, new Point(rects.x, rects.y), new Point(rects.x + rects.width, rects.y + rects.height), new Scalar(255, 0, 0, 255), 2);
                                    }
                            }

                        }
                    }
                }

                // Only a complete set of four corners starts a read; with any corner missing, the
                // pass falls through to the preview branch.
                if (p1Point != null && p2Point != null && p3Point != null && p4Point != null)
                {
                    // The old result texture is destroyed before a new one is made, so each read
                    // frees the previous one.
                    Destroy(resultImage);
                    resultImage = new Texture2D(rgbaMat.cols(), rgbaMat.rows(), TextureFormat.RGBA32, false);
                    // warpPerspective reallocates its destination to dsize and the source type, so
                    // transformedMat ends up as an RGBA image of the frame size. The size and type
                    // given here do not survive, and the same holds for rotatedMat after
                    // transpose.
                    Mat transformedMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
                    Mat rotatedMat = new Mat(rgbaMat.height(), rgbaMat.width(), CvType.CV_8UC1);

                    // Source order p1, p2, p3, p4 pairs with the destination order below:
                    // bottom-left to (0,height), top-left to (0,0), bottom-right to
                    // (width,height), top-right to (width,0). The inner corners of the four
                    // squares are therefore stretched to the edges of the image.
                    List<Point> srcRectPoints = new List<Point>();
                    srcRectPoints.Add(p1Point);
                    srcRectPoints.Add(p2Point);
                    srcRectPoints.Add(p3Point);
                    srcRectPoints.Add(p4Point);

                    Mat srcRectMat = Converters.vector_Point2f_to_Mat(srcRectPoints);

                    Point dst1 = new Point(width, 0);
                    Point dst2 = new Point(width, height);
                    Point dst3 = new Point(0, 0);
                    Point dst4 = new Point(0, height);

                    // Destinations are added in reverse of their names so that each one lines up
                    // with its source corner; reordering either list would mirror or twist the
                    // form.
                    List<Point> dstRectPoints = new List<Point>();
                    dstRectPoints.Add(dst4);
                    dstRectPoints.Add(dst3);
                    dstRectPoints.Add(dst2);
                    dstRectPoints.Add(dst1);

                    Mat dstRectMat = Converters.vector_Point2f_to_Mat(dstRectPoints);

                    // Four point pairs determine exactly one 3×3 homography.
                    Mat perspectiveTransform = Imgproc.getPerspectiveTransform(srcRectMat, dstRectMat);

                    // The output takes the camera frame size; when the camera delivers the
                    // requested 320×240, this matches the width×height corner targets, so the
                    // fixed probe coordinates land on the form.
                    Imgproc.warpPerspective(rgbaMat, transformedMat, perspectiveTransform, rgbaMat.size());

                    Debug.Log(transformedMat.height() + " x " + transformedMat.width());

                    // StartCoroutine runs KeyPoints_Frs synchronously up to its first yield, and
                    // its only yield comes after secOK is set, so the check below already sees
                    // this frame's result.
                    StartCoroutine(KeyPoints_Frs(transformedMat, "11540"));
                    Debug.Log("securi:" + secOK.ToString());

                    if (secOK)
                    {
                        try
                        {
                            // Looks up the form type by a fixed code; an id below 0 means no
                            // usable type and leads to the message below.
                            mydata.testType = dbManager.TestTypeGetir("00110");
                            if (mydata.testType.id > -1)
                            {

                                // First pass: reads only the form type's own area into a fresh FMT
                                // to get the test number. Each AnswersN coroutine finishes reading
                                // before its single final yield, so OKUNAN_DEGER is already filled
                                // when Answers returns.
                                FMT fmt = new FMT();
                                fmt.ALANLAR.Add(mydata.testType.alan);
                                Debug.Log("Form Tipi:");
                               
                                Debug.Log("Form Tipi: " + mydata.testType.formTipi);
                                Answers(transformedMat, fmt, mydata.testType.formTipi);

                                Debug.Log("Test No: " + fmt.ALANLAR[0].OKUNAN_DEGER);
                                // The number read from the form selects the test; null leads to
                                // the not-found branch.
                                mydata.test = dbManager.TestGetir2(fmt.ALANLAR[0].OKUNAN_DEGER);
                                if (mydata.test != null)
                                {
                                    mydata.secilenTestNo = fmt.ALANLAR[0].OKUNAN_DEGER;

                                    // Second pass: reads every answer area of the test's own FMT
                                    // into OKUNAN_DEGER and points, which KTT then combines per
                                    // section.
                                    Answers(transformedMat, mydata.test.testFMT, mydata.testType.formTipi);

                                    // KTT also runs its whole scoring loop before its only yield,
                                    // so the section strings and counts exist before kontrol
                                    // compares them.
                                    StartCoroutine(KTT(transformedMat));

                                    // kontrol returns true only when this read matches the
                                    // previous one, so a single noisy frame cannot produce a
                                    // result; until then the camera keeps running and scanning
                                    // continues.
                                    if (kontrol(mydata.test))
                                    {
                                        if (mydata.speechActive)
                                            StartCoroutine(sp.SpeechPlay(1));
                                        else
                                            StartCoroutine(sp.BipPlay(1));

                                        // liste göster
                                        lv.ListeyiOlustur();
                                        // Popup göster
                                        cv.alpha = 1;
                                        cv.blocksRaycasts = true;
                                        Handheld.Vibrate();
                                        // Stopping the camera ends processing, because Update only
                                        // works on frames that carry new pixels.
                                        OnDisable();
                                        mText.text = string.Empty;

                                        // Exposes section 0's answer key (split on commas) and the
                                        // student's section 0 answers, one string per character,
                                        // for the result screens.
                                        mydata.cevaplar = mydata.test.testBolumler.Bolumlerim[0].bolumCevapAnahtari_A.Split(',');

                                        var charArray = mydata.test.testBolumler.Bolumlerim[0].bolumOgrenciCevaplari.ToCharArray();
                                        mydata.OgrCevaplar = new string[charArray.Length];
                                        for (int i = 0; i < charArray.Length; i++)
                                        {
                                            mydata.OgrCevaplar[i] = charArray[i].ToString();
                                        }                                                        

                                        // Cleared so the next read must pass KeyPoints_Frs again.
                                        secOK = false;

                                        // The warped form, with the circles KTT drew on it,
                                        // replaces the preview on the quad.
                                        Utils.matToTexture2D(transformedMat, resultImage, colors);
                                        gameObject.GetComponent<Renderer>().material.mainTexture = resultImage;

                                        OgrenciClass o = new OgrenciClass();
                                        // A transpose followed by a left-right flip turns the
                                        // image 90 degrees clockwise, so the texture is created
                                        // with height and width swapped to fit the rotated Mat.
                                        Texture2D optikTexture = new Texture2D(transformedMat.height(), transformedMat.width(), TextureFormat.RGBA32, false);
                                        Core.transpose(transformedMat, rotatedMat);
                                        Core.flip(rotatedMat, rotatedMat, 1);
                                        Utils.matToTexture2D(rotatedMat, optikTexture, colors);
                                        o.optik = optikTexture;
                                        o.test = mydata.test;

                                        // The accepted read, with its image and test, is what
                                        // OnResultButton later saves and sends.
                                        mydata.ogrenci = o;
                                        
                                        // Sınav Uygulama csv dosyasını okunan sınavlarda göstermek için
                                        if (!mydata.Ogrenci)
                                        {
                                            // Outside student mode, the read is also added to the
                                            // YGS or KTT list according to the test type; any
                                            // other type is kept only in mydata.ogrenci.
                                            if (mydata.test.testTipi == "YGS")
                                                mydata.ygsOgrenciler.Add(o);
                                            else if (mydata.test.testTipi == "KTT")
                                                mydata.kttOgrenciler.Add(o);
                                        }
                                    }
                                }
                                else //Test Bulunamadı
                                {
                                    // Feedback clip 2 marks a form whose test number matched no
                                    // test.
                                    if (mydata.speechActive)
                                        StartCoroutine(sp.SpeechPlay(2));
                                    else
                                        StartCoroutine(sp.BipPlay(2));

                                    Handheld.Vibrate();
                                    OnDisable();
                                    secOK = false;

                                    Utils.matToTexture2D(transformedMat, resultImage, colors);
                                    gameObject.GetComponent<Renderer>().material.mainTexture = resultImage;

                                    // The message is appended, so repeated misses add to the text
                                    // until a success or OnNewButton clears it.
                                    mText.text += "Test bulunamadı.\nTekrar deneyiniz!";
                                }
                            }
                            else
                            {
                                // Shown when the form type lookup returns no usable id.
                                mText.text = "Optik form bilgisi okunamadı! Formun altındaki siyah karelerle ilgili problem var yada uygulama güncel değil!";
                            }
                        }
                        catch (UnityException e)
                        {
                            Debug.Log(e.ToString());
                        }
                    }

                    // Native Mat memory is released on every complete corner set, whether or not
                    // the read succeeded.
                    transformedMat.Dispose();
                    rotatedMat.Dispose();
                    srcRectMat.Dispose();
                    dstRectMat.Dispose();
                    perspectiveTransform.Dispose();
                    
                    // All slots are cleared, so the next read needs a fresh set of four corners.
                    p1Point = null;
                    p2Point = null;
                    p3Point = null;
                    p4Point = null;
                    p5Point = null;
                    p6Point = null;
                }
                else
                {
                    // Counts the slots filled in this incomplete pass.
                    int sayici = 0;
                    if (p1Point != null)
                        sayici++;
                    if (p2Point != null)
                        sayici++;
                    if (p3Point != null)
                        sayici++;
                    if (p4Point != null)
                        sayici++;
                    if (p5Point != null)
                        sayici++;
                    if (p6Point != null)
                        sayici++;

                    //çok zaman köşe ile birlikte birde kare alanı bulunuyor. o nun için toplam sayını 7 olmaması için koydum.
                    if (sayici > 3)
                        sayiciKareler++;

                    //uzun süre kare bulunamazsa sayıcı tekrar başlayacak
                    if (sayiciKareler >= 10)
                        p1Point = null;

                    // p2 to p4 are cleared on every incomplete pass, while p1 is kept until
                    // sayiciKareler reaches 10. A bottom-left square found earlier can therefore
                    // combine with the other three found in a later frame.
                    p2Point = null;
                    p3Point = null;
                    p4Point = null;

                    p5Point = null;
                    p6Point = null;
                    sayici = 0;


                    // Shows the preview frame with its guide boxes and found squares.
                    Utils.matToTexture2D(rgbaMat2, texture, colors);
                    gameObject.GetComponent<Renderer>().material.mainTexture = texture;
                }

            }

        }

        /// <summary>
        /// Same probe test as KeyPoints_Frs but with six fixed positions; it sets secOK the same
        /// way and waits a second when every probe passes.
        /// </summary>
        private IEnumerator KeyPoints(Mat outputMat, string sayi)
        {
            bool detected = true;

            int kolonBaslangic = 0;
            int cevap = 0;
            List<Point> ansPoint = new List<Point>();

            int secimSayisi = 0;
            int sayici = 0;

            // copyTo reallocates ansMat to the source's size and type, and cvtColor then reduces
            // it to one gray channel.
            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);

            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;
            // The offset of 10, against 20 in the corner search, lets fainter dark areas count as
            // set.
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);
            Point[] pList = new Point[6];
            pList[0] = new Point(4, 124);
            pList[1] = new Point(316, 124);
            pList[2] = new Point(110, 235);
            pList[3] = new Point(217, 235);
            pList[4] = new Point(110, 10);
            pList[5] = new Point(217, 10);

            for (int n = 0; n < pList.Length; n++)
            {
                int x = (int)pList[n].x;
                int y = (int)pList[n].y;

                // Samples a plus-shaped group of five pixels: the probe and its four direct
                // neighbours. get returns the channel values as a double array, so [0] is the gray
                // level.
                double[] a2 = ansMat.get(y, x + 1);
                double[] b2 = ansMat.get(y, x - 1);
                double[] c2 = ansMat.get(y, x);
                double[] d2 = ansMat.get(y + 1, x);
                double[] e2 = ansMat.get(y - 1, x);

                if (a2[0] == 255)
                    sayici++;
                if (b2[0] == 255)
                    sayici++;
                if (c2[0] == 255)
                    sayici++;
                if (d2[0] == 255)
                    sayici++;
                if (e2[0] == 255)
                    sayici++;

                // A probe passes with at least 4 of its 5 pixels set; a single failing probe
                // clears detected for the whole form.
                if (sayici > 3)
                {
                    cevap = n;
                    secimSayisi++;
                }
                else
                {
                    detected = false;
                }

                sayici = 0;
            }
            sayici = 0;
            secimSayisi = 0;
            cevap = 0;
            kolonBaslangic++;
            ansPoint.Clear();

            if (detected)
            {
                secOK = true;
                yield return new WaitForSeconds(1);
            }
            else
            {
                secOK = false;
                yield return false;
            }

            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Checks that the warped image has the expected layout: five fixed positions in the
        /// 320×240 view must each be dark. Otherwise secOK becomes false and Update skips the read.
        /// </summary>
        private IEnumerator KeyPoints_Frs(Mat outputMat, string sayi)
        {
            bool detected = true;
            int kolonBaslangic = 0;
            int cevap = 0;
            List<Point> ansPoint = new List<Point>();

            int secimSayisi = 0;
            int sayici = 0;

            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);

            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);

            // The five probe positions; changing the warp size or the corner mapping moves the
            // form away from them.
            Point[] pList = new Point[5];

            pList[0] = new Point(103, 5);
            pList[1] = new Point(12, 94);

            pList[2] = new Point(102, 232);
            pList[3] = new Point(115, 142);
            pList[4] = new Point(218, 142);
            
            for (int n = 0; n < pList.Length; n++)
            {
                int x = (int)pList[n].x;
                int y = (int)pList[n].y;

                // Samples each probe and its four direct neighbours in the inverted threshold
                // image, where dark ink is 255.
                double[] a2 = ansMat.get(y, x + 1);
                double[] b2 = ansMat.get(y, x - 1);
                double[] c2 = ansMat.get(y, x);
                double[] d2 = ansMat.get(y + 1, x);
                double[] e2 = ansMat.get(y - 1, x);

                // Draws a red dot at each probe on the warped image, so the positions are visible
                // in the result shown after a read.
                Imgproc.rectangle(outputMat, new Point(x, y), new Point(x + 1, y + 1), new Scalar(255, 0, 0, 255), 1);

                if (a2[0] == 255)
                    sayici++;
                if (b2[0] == 255)
                    sayici++;
                if (c2[0] == 255)
                    sayici++;
                if (d2[0] == 255)
                    sayici++;
                if (e2[0] == 255)
                    sayici++;

                // A probe passes with at least 4 of its 5 pixels set; detected starts true and any
                // failing probe makes it false.
                if (sayici > 3)
                {
                    cevap = n;
                    secimSayisi++;
                }
                else
                {
                    detected = false;
                }

                sayici = 0;
            }
            sayici = 0;
            secimSayisi = 0;
            cevap = 0;
            kolonBaslangic++;
            ansPoint.Clear();

            // secOK is set before the coroutine's only yield, which is why Update can read it
            // straight after StartCoroutine.
            if (detected)
            {
                secOK = true;
            }
            else
            {
                secOK = false;
            }


            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Reads every area of alanlar on the widest bubble grid: 24.5 px across and 24 px up,
        /// starting at (27.013, 218.6). For each question it samples every option bubble, appends
        /// one result to the area's OKUNAN_DEGER, and adds the centres of the marked bubbles to its
        /// points.
        /// </summary>
        private IEnumerator Answers1(Mat outputMat, FMT alanlar)
        {
            string sonuc = string.Empty;

            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);

            // Gray conversion, a 5×5 blur to smooth print noise, then an inverted mean threshold
            // with offset 10, so filled bubbles become 255.
            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);

            int soruSayim = 0, secenekSayim = 0;
            int xDegerim = 0, yDegerim = 0;
            foreach (Alan al in alanlar.ALANLAR)
            {
                char[] karakterlerim = al.KARAKTER.ToCharArray();

                xDegerim = al.X1;
                yDegerim = al.Y1;

                // NORMAL areas take their questions from X1..X2 and their options from Y1..Y2;
                // other modes swap the two ranges. Both counts are inclusive: X1 = 0 and X2 = 9
                // give 10 questions.
                if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                {
                    soruSayim = al.X2 - al.X1 + 1;
                    secenekSayim = al.Y2 - al.Y1 + 1;
                }
                else
                {
                    soruSayim = al.Y2 - al.Y1 + 1;
                    secenekSayim = al.X2 - al.X1 + 1;
                }

                int k = 0; // for döngülerimi saydığım alan (kolon)
                // j is the x of option column 0 and i the y of row 0; rows run upward, so y
                // shrinks as the row index grows.
                double i = 218.6f;
                List<int> qSayim = new List<int>(); // bir soruyu işaretlediysek bu sayıya karakterler alanı oradan alıp soru oluşturdum
                int sayici = 0;
                double j = 27.013f;
                for (int n = 0; n < soruSayim; n++)
                {
                    List<Point> qPoints = new List<Point>();

                    for (int m = 0; m < secenekSayim; m++)
                    {
                        int x = 0, y = 0;
                        // Maps a grid cell to pixels. In NORMAL mode option m moves right by 24.5
                        // and question k moves up by 24. Example with X1 = Y1 = 0, question 1,
                        // option 2: x = (int)(27.013 + 49) = 76 and y = (int)(218.6 − 24) = 194.
                        if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                        {
                            x = (int)(j + ((m + yDegerim) * 24.5f));
                            y = (int)(i - ((k + xDegerim) * 24f));
                        }
                        else
                        {
                            x = (int)(j + ((k + yDegerim) * 24.5f));
                            y = (int)(i - ((m + xDegerim) * 24f));
                        }

                        // On this grid the four side samples sit 3 pixels from the centre, not 1
                        // as in the denser readers.
                        double[] a2 = ansMat.get(y, x + 3);
                        double[] b2 = ansMat.get(y, x - 3);
                        double[] c2 = ansMat.get(y, x);
                        double[] d2 = ansMat.get(y + 3, x);
                        double[] e2 = ansMat.get(y - 3, x);

                        if (a2[0] == 255)
                            sayici++;
                        if (b2[0] == 255)
                            sayici++;
                        if (c2[0] == 255)
                            sayici++;
                        if (d2[0] == 255)
                            sayici++;
                        if (e2[0] == 255)
                            sayici++;

                        // More than one of the five samples set counts as a mark. In COKCEVAP
                        // areas each unmarked option adds −1, so qSayim gets one entry per option.
                        if (sayici > 1)
                        {
                            qPoints.Add(new Point(x, y));
                            qSayim.Add(m);
                        }
                        else if (al.CEVAP_MODE == Alan.CEVAPMODE.COKCEVAP)
                        {
                            qSayim.Add(-1);
                        }

                        sayici = 0;
                    }

                    //hiç seçilmediyse boş bırak çok fazla seçilmişyse değerlendirme = **
                    if (qSayim.Count == 1)
                    {
                        // A single mark appends the KARAKTER character at that option's index; no
                        // mark appends a space.
                        al.OKUNAN_DEGER += karakterlerim[qSayim[0]];
                    }
                    else if (qSayim.Count == 0)
                    {
                        al.OKUNAN_DEGER += " ";
                    }
                    else
                    {
                        // In TEKCEVAP areas more than one mark gives '*'. In COKCEVAP areas every
                        // option has an entry, so all are written in order, '0' for unmarked
                        // options and the KARAKTER letter for marked ones; with options "ABCD" and
                        // marks on B and D the result is "0B0D".
                        if (al.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP)
                            al.OKUNAN_DEGER += "*";
                        else
                        {
                            foreach (int qs in qSayim)
                            {
                                if (qs == -1)
                                    al.OKUNAN_DEGER += "0";
                                else
                                    al.OKUNAN_DEGER += karakterlerim[qs];
                            }
                        }
                    }

                    // OKUNAN_DEGER only grows through +=. In TEKCEVAP mode each question adds one
                    // character to it and one list to points, and KTT relies on the two staying
                    // aligned by index.
                    sonuc = al.OKUNAN_DEGER;
                    k++;
                    qSayim.Clear();
                    al.points.Add(qPoints);
                }



            }

            yield return new WaitForSeconds(0.1f);
        }
        /// <summary>
        /// Same reading as Answers1 on a tighter grid: 16.97 px across and 17.63 px up from
        /// (34.838, 217.698), sampling the centre and its four direct neighbours.
        /// </summary>
        private IEnumerator Answers2(Mat outputMat, FMT alanlar)
        {
            string sonuc = string.Empty;

            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);

            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);

            int soruSayim = 0, secenekSayim = 0;
            int xDegerim = 0, yDegerim = 0;
            foreach (Alan al in alanlar.ALANLAR)
            {
                char[] karakterlerim = al.KARAKTER.ToCharArray();

                xDegerim = al.X1;
                yDegerim = al.Y1;

                if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                {
                    soruSayim = al.X2 - al.X1 + 1;
                    secenekSayim = al.Y2 - al.Y1 + 1;
                }
                else
                {
                    soruSayim = al.Y2 - al.Y1 + 1;
                    secenekSayim = al.X2 - al.X1 + 1;
                }

                int k = 0; // for döngülerimi saydığım alan (kolon)
                double i = 217.698f;
                List<int> qSayim = new List<int>(); // bir soruyu işaretlediysek bu sayıya karakterler alanı oradan alıp soru oluşturdum
                int sayici = 0;
                double j = 34.838f;

                Debug.Log("soru sayısı:" + soruSayim);
                for (int n = 0; n < soruSayim; n++)
                {
                    List<Point> qPoints = new List<Point>();

                    for (int m = 0; m < secenekSayim; m++)
                    {
                        int x = 0, y = 0;
                        // Example with X1 = Y1 = 0, question 2, option 1: x = (int)(34.838 +
                        // 16.97) = 51 and y = (int)(217.698 − 35.26) = 182.
                        if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                        {
                            x = (int)(j + ((m + yDegerim) * 16.97f));
                            y = (int)(i - ((k + xDegerim) * 17.63f));
                        }
                        else
                        {
                            x = (int)(j + ((k + yDegerim) * 16.97f));
                            y = (int)(i - ((m + xDegerim) * 17.63f));
                        }

                        double[] a2 = ansMat.get(y, x + 1);
                        double[] b2 = ansMat.get(y, x - 1);
                        double[] c2 = ansMat.get(y, x);
                        double[] d2 = ansMat.get(y + 1, x);
                        double[] e2 = ansMat.get(y - 1, x);

                        if (a2[0] == 255)
                            sayici++;
                        if (b2[0] == 255)
                            sayici++;
                        if (c2[0] == 255)
                            sayici++;
                        if (d2[0] == 255)
                            sayici++;
                        if (e2[0] == 255)
                            sayici++;

                        // Two or more of the five samples set mark the bubble; the building of
                        // OKUNAN_DEGER below is the same as in Answers1.
                        if (sayici > 1)
                        {
                            qPoints.Add(new Point(x, y));
                            qSayim.Add(m);
                        }
                        else if (al.CEVAP_MODE == Alan.CEVAPMODE.COKCEVAP)
                        {
                            qSayim.Add(-1);
                        }

                        sayici = 0;
                    }

                    //hiç seçilmediyse boş bırak çok fazla seçilmişyse değerlendirme = **
                    if (qSayim.Count == 1)
                    {
                        al.OKUNAN_DEGER += karakterlerim[qSayim[0]];
                    }
                    else if (qSayim.Count == 0)
                    {
                        al.OKUNAN_DEGER += " ";
                    }
                    else
                    {
                        if (al.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP)
                            al.OKUNAN_DEGER += "*";
                        else
                        {
                            foreach (int qs in qSayim)
                            {
                                if (qs == -1)
                                    al.OKUNAN_DEGER += "0";
                                else
                                    al.OKUNAN_DEGER += karakterlerim[qs];
                            }
                        }
                    }

                    sonuc = al.OKUNAN_DEGER;
                    k++;
                    qSayim.Clear();
                    al.points.Add(qPoints);
                }



            }
            
            Debug.Log(sonuc);
            yield return new WaitForSeconds(0.1f);
        }
        /// <summary>
        /// Same reading as Answers2 on a grid 11.9 px across and 12.438 px up from (24.45, 225.3).
        /// </summary>
        private IEnumerator Answers3(Mat outputMat, FMT alanlar)
        {
            string sonuc = string.Empty;

            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);

            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);

            int soruSayim = 0, secenekSayim = 0;
            int xDegerim = 0, yDegerim = 0;
            foreach (Alan al in alanlar.ALANLAR)
            {
                char[] karakterlerim = al.KARAKTER.ToCharArray();

                xDegerim = al.X1;
                yDegerim = al.Y1;

                if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                {
                    soruSayim = al.X2 - al.X1 + 1;
                    secenekSayim = al.Y2 - al.Y1 + 1;
                }
                else
                {
                    soruSayim = al.Y2 - al.Y1 + 1;
                    secenekSayim = al.X2 - al.X1 + 1;
                }


                int k = 0; // for döngülerimi saydığım alan (kolon)
                double i = 225.3;
                List<int> qSayim = new List<int>(); // bir soruyu işaretlediysek bu sayıya karakterler alanı oradan alıp soru oluşturdum
                int sayici = 0;
                double j = 24.45f;

                for (int n = 0; n < soruSayim; n++)
                {
                    List<Point> qPoints = new List<Point>();

                    for (int m = 0; m < secenekSayim; m++)
                    {
                        int x = 0, y = 0;
                        // Example with X1 = Y1 = 0, question 4, option 3: x = (int)(24.45 + 35.7)
                        // = 60 and y = (int)(225.3 − 49.752) = 175.
                        if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                        {
                            x = (int)(j + ((m + yDegerim) * 11.9f));
                            y = (int)(i - ((k + xDegerim) * 12.438f));
                        }
                        else
                        {
                            x = (int)(j + ((k + yDegerim) * 11.9f));
                            y = (int)(i - ((m + xDegerim) * 12.438f));
                        }

                        double[] a2 = ansMat.get(y, x + 1);
                        double[] b2 = ansMat.get(y, x - 1);
                        double[] c2 = ansMat.get(y, x);
                        double[] d2 = ansMat.get(y + 1, x);
                        double[] e2 = ansMat.get(y - 1, x);

                        if (a2[0] == 255)
                            sayici++;
                        if (b2[0] == 255)
                            sayici++;
                        if (c2[0] == 255)
                            sayici++;
                        if (d2[0] == 255)
                            sayici++;
                        if (e2[0] == 255)
                            sayici++;

                        // Two or more set samples mark the bubble; blank, '*' and multi-answer
                        // strings are built as in Answers1.
                        if (sayici > 1)
                        {
                            qPoints.Add(new Point(x, y));
                            qSayim.Add(m);
                        }
                        else if (al.CEVAP_MODE == Alan.CEVAPMODE.COKCEVAP)
                        {
                            qSayim.Add(-1);
                        }

                        sayici = 0;
                    }

                    //hiç seçilmediyse boş bırak çok fazla seçilmişyse değerlendirme = **
                    if (qSayim.Count == 1)
                    {
                        al.OKUNAN_DEGER += karakterlerim[qSayim[0]];
                    }
                    else if (qSayim.Count == 0)
                    {
                        al.OKUNAN_DEGER += " ";
                    }
                    else
                    {
                        if (al.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP)
                            al.OKUNAN_DEGER += "*";
                        else
                        {
                            foreach (int qs in qSayim)
                            {
                                if (qs == -1)
                                    al.OKUNAN_DEGER += "0";
                                else
                                    al.OKUNAN_DEGER += karakterlerim[qs];
                            }
                        }
                    }

                    sonuc = al.OKUNAN_DEGER;
                    k++;
                    qSayim.Clear();
                    al.points.Add(qPoints);
                }


            }
            
            yield return new WaitForSeconds(0.1f);
        }
        /// <summary>
        /// Same reading as Answers2 on a grid 9.078 px across and 9.438 px up from (22.013, 228.6).
        /// </summary>
        private IEnumerator Answers4(Mat outputMat, FMT alanlar)
        {
            string sonuc = string.Empty;

            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);


            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);

            int soruSayim = 0, secenekSayim = 0;
            int xDegerim = 0, yDegerim = 0;
            foreach (Alan al in alanlar.ALANLAR)
            {
                char[] karakterlerim = al.KARAKTER.ToCharArray();

                xDegerim = al.X1;
                yDegerim = al.Y1;

                if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                {
                    soruSayim = al.X2 - al.X1 + 1;
                    secenekSayim = al.Y2 - al.Y1 + 1;
                }
                else
                {
                    soruSayim = al.Y2 - al.Y1 + 1;
                    secenekSayim = al.X2 - al.X1 + 1;
                }

                int k = 0; // for döngülerimi saydığım alan (kolon)
                double i = 228.6f;
                List<int> qSayim = new List<int>(); // bir soruyu işaretlediysek bu sayıya karakterler alanı oradan alıp soru oluşturdum
                int sayici = 0;
                double j = 22.013f;

                for (int n = 0; n < soruSayim; n++)
                {
                    List<Point> qPoints = new List<Point>();

                    for (int m = 0; m < secenekSayim; m++)
                    {
                        int x = 0, y = 0;
                        // Example with X1 = Y1 = 0, question 10, option 4: x = (int)(22.013 +
                        // 36.312) = 58 and y = (int)(228.6 − 94.38) = 134.
                        if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                        {
                            x = (int)(j + ((m + yDegerim) * 9.078f));
                            y = (int)(i - ((k + xDegerim) * 9.438f));
                        }
                        else
                        {
                            x = (int)(j + ((k + yDegerim) * 9.078f));
                            y = (int)(i - ((m + xDegerim) * 9.438f));
                        }

                        double[] a2 = ansMat.get(y, x + 1);
                        double[] b2 = ansMat.get(y, x - 1);
                        double[] c2 = ansMat.get(y, x);
                        double[] d2 = ansMat.get(y + 1, x);
                        double[] e2 = ansMat.get(y - 1, x);

                        if (a2[0] == 255)
                            sayici++;
                        if (b2[0] == 255)
                            sayici++;
                        if (c2[0] == 255)
                            sayici++;
                        if (d2[0] == 255)
                            sayici++;
                        if (e2[0] == 255)
                            sayici++;

                        // Two or more set samples mark the bubble; the result string is built as
                        // in Answers1.
                        if (sayici > 1)
                        {
                            qPoints.Add(new Point(x, y));
                            qSayim.Add(m);
                        }
                        else if (al.CEVAP_MODE == Alan.CEVAPMODE.COKCEVAP)
                        {
                            qSayim.Add(-1);
                        }

                        sayici = 0;
                    }

                    //hiç seçilmediyse boş bırak çok fazla seçilmişyse değerlendirme = **
                    if (qSayim.Count == 1)
                    {
                        al.OKUNAN_DEGER += karakterlerim[qSayim[0]];
                    }
                    else if (qSayim.Count == 0)
                    {
                        al.OKUNAN_DEGER += " ";
                    }
                    else
                    {
                        if (al.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP)
                            al.OKUNAN_DEGER += "*";
                        else
                        {
                            foreach (int qs in qSayim)
                            {
                                if (qs == -1)
                                    al.OKUNAN_DEGER += "0";
                                else
                                    al.OKUNAN_DEGER += karakterlerim[qs];
                            }
                        }
                    }

                    sonuc = al.OKUNAN_DEGER;
                    k++;
                    qSayim.Clear();
                    al.points.Add(qPoints);
                }


            }
            
            yield return new WaitForSeconds(0.1f);
        }
        /// <summary>
        /// Same reading as Answers2 on the densest grid, 7.51 px across and 7.808 px up from (16.2,
        /// 226.5). It also draws a cyan dot on outputMat at every probe and again at each marked
        /// one.
        /// </summary>
        private IEnumerator Answers5(Mat outputMat, FMT alanlar)
        {
            string sonuc = string.Empty;
            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);


            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);

            int soruSayim = 0, secenekSayim = 0;
            int xDegerim = 0, yDegerim = 0;
            foreach (Alan al in alanlar.ALANLAR)
            {
                char[] karakterlerim = al.KARAKTER.ToCharArray();

                xDegerim = al.X1;
                yDegerim = al.Y1;

                if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                {
                    soruSayim = al.X2 - al.X1 + 1;
                    secenekSayim = al.Y2 - al.Y1 + 1;
                }
                else
                {
                    soruSayim = al.Y2 - al.Y1 + 1;
                    secenekSayim = al.X2 - al.X1 + 1;
                }

                int k = 0; // for döngülerimi saydığım alan (kolon)
                double i = 226.5;
                List<int> qSayim = new List<int>(); // bir soruyu işaretlediysek bu sayıya karakterler alanı oradan alıp soru oluşturdum
                int sayici = 0;
                double j = 16.2f;

                for (int n = 0; n < soruSayim; n++)
                {
                    List<Point> qPoints = new List<Point>();

                    for (int m = 0; m < secenekSayim; m++)
                    {
                        int x = 0, y = 0;
                        // Example with X1 = Y1 = 0, question 5, option 2: x = (int)(16.2 + 15.02)
                        // = 31 and y = (int)(226.5 − 39.04) = 187.
                        if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                        {
                            x = (int)(j + ((m + yDegerim) * 7.51f));
                            y = (int)(i - ((k + xDegerim) * 7.808f));
                        }
                        else
                        {
                            x = (int)(j + ((k + yDegerim) * 7.51f));
                            y = (int)(i - ((m + xDegerim) * 7.808f));
                        }

                        // Dots go on outputMat, the colour image, not on the threshold copy that
                        // is sampled, so drawing them does not change the reading.
                        Imgproc.rectangle(outputMat, new Point(x, y), new Point(x + 1, y + 1), new Scalar(0, 255, 255, 255), 1);

                        double[] a2 = ansMat.get(y, x + 1);
                        double[] b2 = ansMat.get(y, x - 1);
                        double[] c2 = ansMat.get(y, x);
                        double[] d2 = ansMat.get(y + 1, x);
                        double[] e2 = ansMat.get(y - 1, x);

                        if (a2[0] == 255)
                            sayici++;
                        if (b2[0] == 255)
                            sayici++;
                        if (c2[0] == 255)
                            sayici++;
                        if (d2[0] == 255)
                            sayici++;
                        if (e2[0] == 255)
                            sayici++;

                        // Two or more set samples mark the bubble; the result string is built as
                        // in Answers1.
                        if (sayici > 1)
                        {
                            qPoints.Add(new Point(x, y));
                            Imgproc.rectangle(outputMat, new Point(x, y), new Point(x + 1, y + 1), new Scalar(0, 255, 255, 255), 1);
                            qSayim.Add(m);
                        }
                        else if (al.CEVAP_MODE == Alan.CEVAPMODE.COKCEVAP)
                        {
                            qSayim.Add(-1);
                        }

                        sayici = 0;
                    }

                    //hiç seçilmediyse boş bırak çok fazla seçilmişyse değerlendirme = **
                    if (qSayim.Count == 1)
                    {
                        al.OKUNAN_DEGER += karakterlerim[qSayim[0]];
                    }
                    else if (qSayim.Count == 0)
                    {
                        al.OKUNAN_DEGER += " ";
                    }
                    else
                    {
                        if (al.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP)
                            al.OKUNAN_DEGER += "*";
                        else
                        {
                            foreach (int qs in qSayim)
                            {
                                if (qs == -1)
                                    al.OKUNAN_DEGER += "0";
                                else
                                    al.OKUNAN_DEGER += karakterlerim[qs];
                            }
                        }
                    }

                    sonuc = al.OKUNAN_DEGER;
                    k++;
                    qSayim.Clear();
                    al.points.Add(qPoints);
                }


            }
            
            yield return new WaitForSeconds(0.1f);
        }            
        /// <summary>
        /// Reads a grid 7.88 px across and 8.1 px up from (20.8, 232.9). A bubble needs at least 4
        /// of its 5 samples set, a stricter rule than the other readers, and each marked bubble
        /// gets a cyan dot.
        /// </summary>
        private IEnumerator Answers7(Mat outputMat, FMT alanlar)
        {
            string sonuc = string.Empty;

            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);


            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);

            int soruSayim = 0, secenekSayim = 0;
            int xDegerim = 0, yDegerim = 0;
            foreach (Alan al in alanlar.ALANLAR)
            {
                char[] karakterlerim = al.KARAKTER.ToCharArray();

                xDegerim = al.X1;
                yDegerim = al.Y1;

                if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                {
                    soruSayim = al.X2 - al.X1 + 1;
                    secenekSayim = al.Y2 - al.Y1 + 1;
                }
                else
                {
                    soruSayim = al.Y2 - al.Y1 + 1;
                    secenekSayim = al.X2 - al.X1 + 1;
                }

                int k = 0; // for döngülerimi saydığım alan (kolon)
                double i = 232.9;
                List<int> qSayim = new List<int>(); // bir soruyu işaretlediysek bu sayıya karakterler alanı oradan alıp soru oluşturdum
                int sayici = 0;
                double j = 20.8f;

                for (int n = 0; n < soruSayim; n++)
                {
                    List<Point> qPoints = new List<Point>();

                    for (int m = 0; m < secenekSayim; m++)
                    {
                        int x = 0, y = 0;
                        // Example with X1 = Y1 = 0, question 3, option 1: x = (int)(20.8 + 7.88) =
                        // 28 and y = (int)(232.9 − 24.3) = 208.
                        if (al.ALAN_MODE == Alan.ALANMODE.NORMAL)
                        {
                            x = (int)(j + ((m + yDegerim) * 7.88f));
                            y = (int)(i - ((k + xDegerim) * 8.1f));
                        }
                        else
                        {
                            x = (int)(j + ((k + yDegerim) * 7.88f));
                            y = (int)(i - ((m + xDegerim) * 8.1f));
                        }

                        double[] a2 = ansMat.get(y, x + 1);
                        double[] b2 = ansMat.get(y, x - 1);
                        double[] c2 = ansMat.get(y, x);
                        double[] d2 = ansMat.get(y + 1, x);
                        double[] e2 = ansMat.get(y - 1, x);

                        if (a2[0] == 255)
                            sayici++;
                        if (b2[0] == 255)
                            sayici++;
                        if (c2[0] == 255)
                            sayici++;
                        if (d2[0] == 255)
                            sayici++;
                        if (e2[0] == 255)
                            sayici++;

                        // Four or more set samples mark the bubble here, against two or more in
                        // Answers1 to Answers5.
                        if (sayici > 3)
                        {
                            qPoints.Add(new Point(x, y));
                            Imgproc.rectangle(outputMat, new Point(x, y), new Point(x + 1, y + 1), new Scalar(0, 255, 255, 255), 1);
                            qSayim.Add(m);
                        }
                        else if (al.CEVAP_MODE == Alan.CEVAPMODE.COKCEVAP)
                        {
                            qSayim.Add(-1);
                        }

                        sayici = 0;
                    }

                    //hiç seçilmediyse boş bırak çok fazla seçilmişyse değerlendirme = **
                    if (qSayim.Count == 1)
                    {
                        al.OKUNAN_DEGER += karakterlerim[qSayim[0]];
                    }
                    else if (qSayim.Count == 0)
                    {
                        al.OKUNAN_DEGER += " ";
                    }
                    else
                    {
                        if (al.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP)
                            al.OKUNAN_DEGER += "*";
                        else
                        {
                            foreach (int qs in qSayim)
                            {
                                if (qs == -1)
                                    al.OKUNAN_DEGER += "0";
                                else
                                    al.OKUNAN_DEGER += karakterlerim[qs];
                            }
                        }
                    }

                    sonuc = al.OKUNAN_DEGER;
                    k++;
                    qSayim.Clear();
                    al.points.Add(qPoints);
                }
            }

         
            Debug.Log("sonuc:" + sonuc);
            yield return new WaitForSeconds(0.1f);
        }

       
        
        /// <summary>
        /// Scores each section of mydata.test from the areas already read into testFMT. A section's
        /// bolumCevapFormulu lists area indices joined by '+', for example "2+3"; those areas'
        /// OKUNAN_DEGER strings are appended to bolumOgrenciCevaplari and their per-question point
        /// lists are collected in the same order. Type 1 sections are then compared with the answer
        /// key, counted and circled on outputMat.
        /// </summary>
        private IEnumerator KTT(Mat outputMat)
        {
            for (int i = 0; i < mydata.test.testBolumler.Bolumlerim.Count; i++)
            {
                Bolum secilen = mydata.test.testBolumler.Bolumlerim[i];
                string[] formulGelen;
                string[] sonuclar;
                
                List<List<Point>> bolumDaireKonum = new List<List<Point>>();
               
                // A formula without '+' is a single area index.
                if (secilen.bolumCevapFormulu.Contains("+"))
                {
                    formulGelen = secilen.bolumCevapFormulu.Split('+');                    
                }
                else
                {
                    formulGelen = new string[1];
                    formulGelen[0] = secilen.bolumCevapFormulu;
                }

                bolumDaireKonum.Clear();
                for (int j = 0; j < formulGelen.Length; j++)
                {
                    try
                    {
                        // Each entry is parsed as an index into testFMT.ALANLAR; that area's
                        // answers are appended with += and its point lists added in order, so
                        // character j and point list j stay paired.
                        int x = int.Parse(formulGelen[j]);
                        secilen.bolumOgrenciCevaplari += mydata.test.testFMT.ALANLAR[x].OKUNAN_DEGER;
                        bolumDaireKonum.AddRange(mydata.test.testFMT.ALANLAR[x].points);

                        Debug.Log(x + " **** " + mydata.test.testFMT.ALANLAR[x].points.Count);
                    }
                    catch (UnityException e)
                    {
                        mText.text = "Hata 1: " + e.ToString();
                    }
                }

                Debug.Log("sayi" + formulGelen.Length.ToString() + " - " + secilen.bolumCevapFormulu);

                // Only type 1 sections are scored; other types keep just the collected answer
                // string.
                if (secilen.bolumTipi == 1)
                {
                    // Booklet "B" uses the B key and any other value uses the A key; keys are
                    // comma-separated with one entry per question.
                    if (secilen.bolumkitapcikTuru == "B")
                        sonuclar = secilen.bolumCevapAnahtari_B.Split(',');
                    else
                        sonuclar = secilen.bolumCevapAnahtari_A.Split(',');

                    char[] ogrenciCevaplari = secilen.bolumOgrenciCevaplari.ToCharArray();
                
                    // Counts restart at zero before each scoring pass.
                    secilen.bolumBos = 0;
                    secilen.bolumDogru = 0;
                    secilen.bolumYanlis = 0;

                    // Loops over the key's length, so the student string and bolumDaireKonum must
                    // have at least as many entries as the key; index j means the same question in
                    // all three.
                    for (int j = 0; j < sonuclar.Length; j++)
                    {
                        Debug.Log(ogrenciCevaplari.Length.ToString() + " - " + sonuclar.Length.ToString() + " - " + secilen.bolumAdi);
                        // A space means no mark and counts as blank.
                        if (ogrenciCevaplari[j] == ' ') // BOŞ
                        {
                            secilen.bolumBos += 1;
                        }
                        else if (ogrenciCevaplari[j] == '*') // YANLIŞ
                        {
                            // '*' (several marks in a single-answer question) counts as wrong, and
                            // every marked bubble gets a red circle.
                            secilen.bolumYanlis += 1;

                            foreach (Point p in bolumDaireKonum[j])
                            {
                                Imgproc.circle(outputMat, p, circleSize, new Scalar(255, 0, 0, 255), 1);
                            }
                        }
                        else if (sonuclar[j] == ogrenciCevaplari[j].ToString()) // DOĞRU
                        {
                            // An exact match is correct, and the first marked bubble gets a green
                            // circle; Scalar channels are in RGBA order here.
                            secilen.bolumDogru += 1;
                            Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);

                        }
                        else
                        {
                            // Key entry "X" is skipped: it counts as neither correct, wrong nor
                            // blank, and nothing is drawn.
                            if (sonuclar[j] == "X")
                                continue;
                            else if (sonuclar[j] == "H") //arkadaşın seçtikleri hepsi doğru
                            {
                                // Key entry "H" accepts any mark as correct.
                                secilen.bolumDogru += 1;
                                Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                            }
                            else
                            {
                                // M GELDİĞİNDE A VE B SEÇMİŞ OLABİLİR
                                if (sonuclar[j] == "M")
                                {
                                    // Key letters M to Z each accept one of two options: M A/B, N
                                    // A/C, P A/D, R A/E, S B/C, T B/D, U B/E, V C/D, Y C/E, Z D/E.
                                    // A hit counts as correct and continues to the next question;
                                    // a miss falls through the remaining checks to wrong.
                                    if (ogrenciCevaplari[j] == 'A' || ogrenciCevaplari[j] == 'B')
                                    {
                                        secilen.bolumDogru += 1;
                                        Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                        continue;
                                    }
                                }
                                if (sonuclar[j] == "N")
                                {
                                    if (ogrenciCevaplari[j] == 'A' || ogrenciCevaplari[j] == 'C')
                                    {
                                        secilen.bolumDogru += 1;
                                        Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                        continue;
                                    }
                                }
                                if (sonuclar[j] == "P")
                                {
                                    if (ogrenciCevaplari[j] == 'A' || ogrenciCevaplari[j] == 'D')
                                    {
                                        secilen.bolumDogru += 1;
                                        Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                        continue;
                                    }
                                }
                                if (sonuclar[j] == "R")
                                {
                                    if (ogrenciCevaplari[j] == 'A' || ogrenciCevaplari[j] == 'E')
                                    {
                                        secilen.bolumDogru += 1;
                                        Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                        continue;
                                    }
                                }
                                if (sonuclar[j] == "S")
                                {
                                    if (ogrenciCevaplari[j] == 'B' || ogrenciCevaplari[j] == 'C')
                                    {
                                        secilen.bolumDogru += 1;
                                        Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                        continue;
                                    }
                                }
                                if (sonuclar[j] == "T")
                                {
                                    if (ogrenciCevaplari[j] == 'B' || ogrenciCevaplari[j] == 'D')
                                    {
                                        secilen.bolumDogru += 1;
                                        Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                        continue;
                                    }
                                }
                                if (sonuclar[j] == "U")
                                {
                                    if (ogrenciCevaplari[j] == 'B' || ogrenciCevaplari[j] == 'E')
                                    {
                                        secilen.bolumDogru += 1;
                                        Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                        continue;
                                    }
                                }
                                if (sonuclar[j] == "V")
                                {
                                    if (ogrenciCevaplari[j] == 'C' || ogrenciCevaplari[j] == 'D')
                                    {
                                        secilen.bolumDogru += 1;
                                        Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                        continue;
                                    }
                                }
                                if (sonuclar[j] == "Y")
                                {
                                    if (ogrenciCevaplari[j] == 'C' || ogrenciCevaplari[j] == 'E')
                                    {
                                        secilen.bolumDogru += 1;
                                        Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                        continue;
                                    }
                                }
                                if (sonuclar[j] == "Z")
                                {
                                    if (ogrenciCevaplari[j] == 'D' || ogrenciCevaplari[j] == 'E')
                                    {
                                        secilen.bolumDogru += 1;
                                        Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                        continue;
                                    }
                                }

                                // An answer that matched none of the rules above is wrong, and its
                                // bubble is circled in red.
                                secilen.bolumYanlis += 1;
                                Imgproc.circle(outputMat, bolumDaireKonum[j][0], circleSize, new Scalar(255, 0, 0, 255), 1);
                            }
                        }
                    }

                    Debug.Log("Boş" + secilen.bolumBos.ToString());

                    // Net = correct − wrong/3; for example 12 correct and 4 wrong give 12 − 1.33 ≈
                    // 10.67. With no wrong answers the net equals the correct count.
                    if (secilen.bolumYanlis > 0)
                    {
                        secilen.bolumNet = secilen.bolumDogru - (secilen.bolumYanlis / 3.0f);
                    }
                    else
                        secilen.bolumNet = secilen.bolumDogru;
                }
            }
            // The only yield comes after all scoring, so every section's results are set before
            // control returns to Update.
            yield return new WaitForSeconds(2f);
           
        }

        /// <summary>
        /// Reads a fixed grid 9.078 px across and 9.438 px up from (22.013, 228.6), one column per
        /// question, against a built-in key of repeated ABCDE, and tallies correct, wrong and blank
        /// counts in locals.
        /// </summary>
        private IEnumerator Answers6(Mat outputMat)
        {
            int dogru = 0;
            int yanlis = 0;
            int bos = 0;

            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);

            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);

            char[] cevapAnahtari = "ABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDE".ToCharArray();
            int soruSayisi = cevapAnahtari.Length;
            int secenekSayisi = 24;
            char[] ogrenciCevaplari = new char[40];

            int kolon = 0;
            double i = 228.6f;
            int secilen = 0;
            int sayici = 0;
            double j = 22.013f;
            List<Point> qPoints = new List<Point>();

            // The loop covers 32 columns whatever the key length; each column samples 24 rows.
            soruSayisi = 32;
            for (int n = 0; n < soruSayisi; n++)
            {
                for (int s = 0; s < secenekSayisi; s++)
                {
                    int x = (int)(j + kolon * 9.078f);
                    int y = (int)(i - s * 9.438f);

                    double[] a2 = ansMat.get(y, x + 1);
                    double[] b2 = ansMat.get(y, x - 1);
                    double[] c2 = ansMat.get(y, x);
                    double[] d2 = ansMat.get(y + 1, x);
                    double[] e2 = ansMat.get(y - 1, x);

                    if (a2[0] == 255)
                        sayici++;
                    if (b2[0] == 255)
                        sayici++;
                    if (c2[0] == 255)
                        sayici++;
                    if (d2[0] == 255)
                        sayici++;
                    if (e2[0] == 255)
                        sayici++;

                    // A bubble counts as marked with at least 4 of its 5 samples set.
                    if (sayici > 3)
                    {
                        qPoints.Add(new Point(x, y));
                        secilen = s;
                    }

                    sayici = 0;
                }

                // One mark compares ogrenciCevaplari[n] with the key; no mark stores a space and
                // counts blank; more than one stores '*' and counts wrong.
                if (qPoints.Count == 1)
                {
                    if (ogrenciCevaplari[n] == cevapAnahtari[n])
                        dogru++;
                    else
                        yanlis++;
                }
                else if (qPoints.Count == 0)
                {
                    ogrenciCevaplari[n] = ' ';
                    bos++;
                }
                else
                {
                    yanlis++;
                    ogrenciCevaplari[n] = '*';
                }

                kolon++;
                qPoints.Clear();
            }

            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Called by Unity when the component is disabled, and also directly after each read to
        /// stop the camera stream.
        /// </summary>
        private void OnDisable()
        {
            webCamTexture.Stop();

        }

        public void OnBackButton()
        {
            // Returns to the MainMenu scene.
            Application.LoadLevel("MainMenu");
        }

        /// <summary>
        /// Reloads the current scene for a fresh scan. The rest of this method still runs in this
        /// call, turning the corner search on through yeniOptik, hiding the popup and clearing the
        /// status text.
        /// </summary>
        public void OnNewButton()
        {
            Application.LoadLevel(Application.loadedLevel);          

            mydata.yeniOptik = true;

            cv.alpha = 0;
            cv.blocksRaycasts = false;

            mText.text = string.Empty;
        }

        /// <summary>
        /// Saves and sends the results of sections 0 to 3 of the accepted read. Sections 0 to 2 use
        /// the counts KTT stored, while section 3 is recounted here. Each record is
        /// testNo|section|answers|0|userid|correct|wrong|blank|answers of the last section; the
        /// four records are joined with commas and passed to verigonder. Needs at least four
        /// sections and an accepted read in mydata.ogrenci.
        /// </summary>
        public void OnResultButton()
        {
            // PlayerPrefs keys combine the test number with the section index. The sonuclar value
            // is correct|wrong|blank, and a "1" flag and a duration of 0 are saved alongside it.
            PlayerPrefs.SetString(mydata.secilenTestNo + " - 0 - ocevaplar", mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumOgrenciCevaplari);
            PlayerPrefs.SetString(mydata.secilenTestNo + " - 0 - sonuclar", mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumDogru.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumYanlis.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumBos.ToString());
            PlayerPrefs.SetString(mydata.secilenTestNo + "-0", "1");
            PlayerPrefs.SetFloat(mydata.secilenTestNo + "-0-sure", 0);
            string tek = mydata.secilenTestNo + "|" + 0 + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumOgrenciCevaplari + "|" + 0 + "|" + mydata.userid + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumDogru.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumYanlis.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumBos.ToString() + "|" + mydata.test.testBolumler.Bolumlerim[(mydata.test.testBolumler.Bolumlerim.Count - 1)].bolumOgrenciCevaplari;




            PlayerPrefs.SetString(mydata.secilenTestNo + " - 1 - ocevaplar", mydata.ogrenci.test.testBolumler.Bolumlerim[1].bolumOgrenciCevaplari);
            PlayerPrefs.SetString(mydata.secilenTestNo + " - 1 - sonuclar", mydata.ogrenci.test.testBolumler.Bolumlerim[1].bolumDogru.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[1].bolumYanlis.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[1].bolumBos.ToString());
            PlayerPrefs.SetString(mydata.secilenTestNo + "-1", "1");
            PlayerPrefs.SetFloat(mydata.secilenTestNo + "-1-sure", 0);
            string sosyal = mydata.secilenTestNo + "|" + 1 + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[1].bolumOgrenciCevaplari + "|" + 0 + "|" + mydata.userid + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[1].bolumDogru.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[1].bolumYanlis.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[1].bolumBos.ToString() + "|" + mydata.test.testBolumler.Bolumlerim[(mydata.test.testBolumler.Bolumlerim.Count - 1)].bolumOgrenciCevaplari;


            PlayerPrefs.SetString(mydata.secilenTestNo + " - 2 - ocevaplar", mydata.ogrenci.test.testBolumler.Bolumlerim[2].bolumOgrenciCevaplari);
            PlayerPrefs.SetString(mydata.secilenTestNo + " - 2 - sonuclar", mydata.ogrenci.test.testBolumler.Bolumlerim[2].bolumDogru.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[2].bolumYanlis.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[2].bolumBos.ToString());
            PlayerPrefs.SetString(mydata.secilenTestNo + "-2", "1");
            PlayerPrefs.SetFloat(mydata.secilenTestNo + "-2-sure", 0);
            string fen = mydata.secilenTestNo + "|" + 2 + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[2].bolumOgrenciCevaplari + "|" + 0 + "|" + mydata.userid + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[2].bolumDogru.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[2].bolumYanlis.ToString() + "|" + mydata.ogrenci.test.testBolumler.Bolumlerim[2].bolumBos.ToString() + "|" + mydata.test.testBolumler.Bolumlerim[(mydata.test.testBolumler.Bolumlerim.Count - 1)].bolumOgrenciCevaplari;


            PlayerPrefs.SetString(mydata.secilenTestNo + "-3", "1");
            PlayerPrefs.SetFloat(mydata.secilenTestNo + "-3-sure", 0);
            string matematik = "";
            // Section 3 is recounted from key A by a plain character comparison, so KTT's
            // two-option letter rules do not apply to it.
            string coz = mydata.test.testBolumler.Bolumlerim[3].bolumCevapAnahtari_A;
            string[] cevap = coz.Split(',');
            int nNo = 0;
            int nDogruS = 0;
            int nYanlisS = 0;
            var chArr = mydata.ogrenci.test.testBolumler.Bolumlerim[3].bolumOgrenciCevaplari.ToCharArray();
            // With a 25-entry key, questions 15–19 and 20–24 are alternatives. If 15–19 are all
            // blank they stay blank and 20–24 are kept; otherwise 20–24 are blanked. Either way,
            // at least one of the two groups of five is blank.
            if (cevap.Length == 25)
            {
                string test2 = chArr[15].ToString() + chArr[16].ToString() + chArr[17].ToString() + chArr[18].ToString() + chArr[19].ToString();
                if (test2.Trim() == string.Empty)
                {
                    chArr[15] = ' ';
                    chArr[16] = ' ';
                    chArr[17] = ' ';
                    chArr[18] = ' ';
                    chArr[19] = ' ';
                }
                else
                {
                    chArr[20] = ' ';
                    chArr[21] = ' ';
                    chArr[22] = ' ';
                    chArr[23] = ' ';
                    chArr[24] = ' ';
                }
            }
            

            // Each key entry is checked against the answer at the same index: a space is blank, an
            // equal character is correct, anything else is wrong.
            for (int i = 0; i < cevap.Length; i++)
            {
                string kontrol = " ";
                kontrol = chArr[i].ToString();
                if (kontrol == " ")
                {
                    nNo++;
                }
                else if (kontrol == cevap[i].ToString())
                {
                    nDogruS++;
                }
                else
                {
                    nYanlisS++;
                }
            }
            // Removes the five blanks that the step above always leaves, so they are not reported
            // as unanswered. Example: questions 0–19 answered and 20–24 blank give nNo = 5,
            // reported as 0.
            if (cevap.Length == 25)
            {
                nNo = nNo - 5; // çünkü seçilmesi zorunlu olan fakat İkinci düzeydeki öğrencilerinde seçemediği 5 tane soru boş gibi sayılıyor
            }
            string test = string.Empty;
            // Rebuilds the answer string from chArr, so the blanked group is what gets saved and
            // sent.
            foreach (char c7 in chArr)
            {
                test += c7.ToString();
            }
            matematik = test;
            PlayerPrefs.SetString(mydata.secilenTestNo + " - 3 - ocevaplar", matematik);
            PlayerPrefs.SetString(mydata.secilenTestNo + " - 3 - sonuclar", nDogruS.ToString() + "|" + nYanlisS.ToString() + "|" + nNo.ToString());
            string mat = (mydata.secilenTestNo + "|" + 3 + "|" + matematik + "|" + 0 + "|" + mydata.userid + "|" + nDogruS.ToString() + "|" + nYanlisS.ToString() + "|" + nNo);
            mat = mat + "|" + mydata.test.testBolumler.Bolumlerim[(mydata.test.testBolumler.Bolumlerim.Count - 1)].bolumOgrenciCevaplari;

            // All four section records travel in one request, separated by commas.
            verigonder(tek + "," + sosyal + "," + fen + "," + mat);
        }

        /// <summary>
        /// Stops the camera and shows resultImage, the last warped form, on the quad.
        /// </summary>
        public void OnChangeCameraButton()
        {
            OnDisable();

            gameObject.GetComponent<Renderer>().material.mainTexture = resultImage;
        }

        /// <summary>
        /// Encodes the texture to PNG and returns a .jpg path under Resources, inside
        /// persistentDataPath on Android and dataPath on every other platform.
        /// </summary>
        private string saveImage(string name, Texture2D myImage)
        {
            string path = string.Empty;
            
            byte[] png = myImage.EncodeToPNG();
            if (Application.platform == RuntimePlatform.Android)
            {
                path = Application.persistentDataPath + "/Resources/" + name + ".jpg";
            }
            else
            {
                path = Application.dataPath + "/Resources/" + name + ".jpg";
            }

            return path;
        }


        /// <summary>
        /// Parses binaryCode as a base-2 integer, where a non-binary string throws FormatException,
        /// then reads a new TestType's area from outputMat with that type's form layout.
        /// </summary>
        public void TestNoOku(string binaryCode, Mat outputMat)
        {
            int decValue = System.Convert.ToInt32(binaryCode, 2);
            TestType testTipi = new TestType();
            FMT testNoAlan = new FMT();
            testNoAlan.ALANLAR.Add(testTipi.alan);
            Answers(outputMat, testNoAlan, testTipi.formTipi);
            string textNo = testNoAlan.ALANLAR[0].OKUNAN_DEGER;
        }
        
        /// <summary>
        /// Picks the grid reader for the form type and sets circleSize for KTT's circles. Types 1
        /// to 5 and 7 have readers; any other value, including 6, reads nothing and leaves
        /// circleSize unchanged. Each reader finishes before control returns here.
        /// </summary>
        public void Answers(Mat outputMat, FMT alanlar, int optikTipi)
        {
            switch (optikTipi)
            {
                case 1:
                    StartCoroutine(Answers1(outputMat, alanlar)); circleSize = 7; break;
                case 2:
                    StartCoroutine(Answers2(outputMat, alanlar)); circleSize = 6; break;
                case 3:
                    StartCoroutine(Answers3(outputMat, alanlar)); circleSize = 5; break;
                case 4:
                    StartCoroutine(Answers4(outputMat, alanlar)); circleSize = 3; break;
                case 5:
                    StartCoroutine(Answers5(outputMat, alanlar)); circleSize = 2; break;
                case 7:
                    StartCoroutine(Answers7(outputMat, alanlar)); circleSize = 2; break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Accepts a read only when its full answer string, all sections concatenated, equals the
        /// last string stored in mydata.oncekiSonuclar. Trace: first read, list empty, string
        /// added, false; next read the same, match, list cleared, true; next read different,
        /// appended, false. The list grows until two consecutive reads match.
        /// </summary>
        public bool kontrol(Test oc)
        {           
            string fullStr = string.Empty;
            foreach (Bolum b in oc.testBolumler.Bolumlerim)
            {
                fullStr += b.bolumOgrenciCevaplari;
            }

            if (mydata.oncekiSonuclar.Count >= 1)
            {
                if (mydata.oncekiSonuclar[mydata.oncekiSonuclar.Count - 1] == fullStr)
                {
                    mydata.oncekiSonuclar.Clear();
                    return true;
                }
                else
                {
                    mydata.oncekiSonuclar.Add(fullStr);
                }
                return false;
            }
            else
            {
                mydata.oncekiSonuclar.Add(fullStr);
                return false;
            }

        }

        /// <summary>
        /// Sends the joined results as one URL-escaped query value in a GET request; mydata.tur "1"
        /// selects the topluogrenci flag and any other value selects topluogretmen.
        /// </summary>
        private void verigonder(string veri2)
        {
            string url = string.Empty;
            if (mydata.tur == "1")
            {
                url = "http://exam-results.example/aos-giris.php?topluogrenci&verigonder=" + System.Uri.EscapeDataString(veri2);
            }
            else
            {
                url = "http://exam-results.example/aos-giris.php?topluogretmen&verigonder=" + System.Uri.EscapeDataString(veri2);
            }

            Debug.Log(url);
            // The request starts when WWW is constructed; WaitForRequest waits for it and updates
            // the send panel.
            WWW browser = new WWW(url);
            StartCoroutine(WaitForRequest(browser));
        }

        IEnumerator WaitForRequest(WWW www)
        {
            // Yielding the WWW object suspends the coroutine until the request completes.
            yield return www;

            // check for errors
            if (www.error == null || www.error.Trim() == string.Empty)
            {
                Debug.Log("WWW Ok! - result: " + www.text);
              
                string gelenveri = www.text;
                Debug.Log("gelenveri : " + gelenveri);

                // Success needs both no error and a reply body containing "OK"; a reply without it
                // is shown exactly like a network error.
                if (gelenveri.Contains("OK"))
                {
                    txtStatusGonder.text = "Sonuç başarıyla gönderildi!";
                    cvLoading.alpha = 0;
                    cvGonderildi.alpha = 1;
                    gonderildiImg.sprite = Resources.Load<Sprite>("UI/dogru");

                    cvYeniBtn.alpha = 1;
                    // Only on success is the new-scan button made clickable, and the retry button
                    // is hidden and unclickable.
                    cvYeniBtn.blocksRaycasts = true;

                    cvTekrarGonderBtn.alpha = 0;
                    cvTekrarGonderBtn.blocksRaycasts = false;
                }
                else
                {
                    txtStatusGonder.text = "Veri gönderilemedi! \nİnternet bağlantınızı kontrol ediniz!";
                    cvLoading.alpha = 0;
                    cvGonderildi.alpha = 1;
                    gonderildiImg.sprite = Resources.Load<Sprite>("UI/yanlis");

                    cvYeniBtn.alpha = 0;
                    cvYeniBtn.blocksRaycasts = false;

                    // After a failure the retry button is offered and the new-scan button is
                    // disabled.
                    cvTekrarGonderBtn.alpha = 1;
                    cvTekrarGonderBtn.blocksRaycasts = true;
                }
            }
            else
            {
                Debug.Log("WWW Error: " + www.error);                      

                txtStatusGonder.text = "Veri gönderilemedi! \nİnternet bağlantınızı kontrol ediniz!";
                cvLoading.alpha = 0;
                cvGonderildi.alpha = 1;
                gonderildiImg.sprite = Resources.Load<Sprite>("UI/yanlis");

                cvYeniBtn.alpha = 0;
                cvYeniBtn.blocksRaycasts = false;

                cvTekrarGonderBtn.alpha = 1;
                cvTekrarGonderBtn.blocksRaycasts = true;
            }
        }

        /// <summary>
        /// Shows the send panel in its loading state with both buttons hidden and unclickable,
        /// until WaitForRequest replaces the loading view.
        /// </summary>
        public void openGonderPanel()
        {
            cvGonderPanel.alpha = 1;
            cvGonderPanel.blocksRaycasts = true;
            cvLoading.alpha = 1;
            cvGonderildi.alpha = 0;

            cvYeniBtn.alpha = 0;
            cvTekrarGonderBtn.alpha = 0;

            cvYeniBtn.blocksRaycasts = false;
            cvTekrarGonderBtn.blocksRaycasts = false;
        }

        public void closeGonderPanel()
        {
            // Hides the send panel and stops it from taking clicks.
            cvGonderPanel.alpha = 0;
            cvGonderPanel.blocksRaycasts = false;
        }

        /// <summary>
        /// Hides the send panel and shows loading with both buttons disabled; it only changes panel
        /// state and starts no request itself.
        /// </summary>
        public void tekrarGonder()
        {
            cvGonderPanel.alpha = 0;
            cvGonderPanel.blocksRaycasts = false;

            cvLoading.alpha = 1;

            cvYeniBtn.alpha = 0;
            cvTekrarGonderBtn.alpha = 0;

            cvYeniBtn.blocksRaycasts = false;
            cvTekrarGonderBtn.blocksRaycasts = false;
        }

        public void openSonuclar()
        {
            // Loads the "dersler" scene.
            SceneManager.LoadScene("dersler");
        }
    }
}
