/*
 * Grades an optical answer sheet from the live camera feed. A coroutine started from Start opens a
 * camera, waits for its first frame and allocates the image buffers. Update then turns each new
 * frame into a Mat and looks for four small square corner markers inside 70-pixel corner zones.
 * When all four appear in one frame, it warps the sheet to a 320×224 image. KeyPoints_Frs checks
 * three alignment spots on that image, CEVAPOKU_Frs reads and scores the bubbles against the test
 * found through mydata.qr, and kontrol accepts the reading only after identical readings repeat.
 * An accepted result goes into the shared mydata state, the camera stops, and the graded sheet and
 * a cropped name label are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using OpenCVForUnity;
using System.IO;

namespace OpenCVForUnitySample
{
    /// <summary>
    /// The object must carry a Renderer, because every camera frame and result image is assigned to
    /// its material's main texture. Scan state is split between the fields below and the shared
    /// mydata members.
    /// </summary>
    public class OptikOkuYatay : MonoBehaviour
    {
        public Text testBaslik, testAdi, ogrenciAdi, ogrenciSonuc;
        public CanvasGroup sonucBoard;
        /// <summary>
        /// Radius in pixels of the result circles that KTT draws on the sheet.
        /// </summary>
        int circleSize = 1;
        int sayiciKareler, sayiciSecurity, sayiciData, sayiciTestNo;
        public CanvasGroup cgBilgi;
        public Text txtBilgi;
        /// <summary>
        /// Looks up a test by a code string: mydata.qr in Update, or the bubble-read code in
        /// TESTNOOKU_Frs.
        /// </summary>
        DatabaseManager dbManager = new DatabaseManager();

        /// <summary>
        /// Size of the warped sheet. Every hard-coded sample coordinate in the reading coroutines
        /// is measured in this 320×224 space, so a different size moves those points away from the
        /// printed bubbles.
        /// </summary>
        int optikWidth = 320;
        int optikHeight = 224;
        /// <summary>
        /// Corner marker positions for the current frame, where null means not found yet. Update
        /// fills p1 to p4 while scanning contours and clears all six at the end of every processed
        /// frame, so all four markers must be seen in the same frame.
        /// </summary>
        Point p1Point, p2Point, p3Point, p4Point, p5Point, p6Point;

        /// <summary>
        /// Replaced by a new blank texture each time all four markers are found, and shown by
        /// OnChangeCameraButton.
        /// </summary>
        Texture2D resultImage;
        public soundPlayer sp;
        public Image imgIsim;
        public ListView lv;

        public CanvasGroup cv, cvListe, cvPuan;

        public Text mText;

        /// <summary>
        /// Resolution requested from the camera. The device may deliver another size, so buffers
        /// are sized from the first real frame in init.
        /// </summary>
        int width = 320;
        int height = 240;
        int iGFFTMax = 40;
        Scalar colorRed = new Scalar(255, 0, 0, 255);
        int iLineThickness = 3;
        WebCamTexture webCamTexture;
        WebCamDevice webCamDevice;

        /// <summary>
        /// Scratch pixel buffer the size of one camera frame, reused by each webCamTextureToMat and
        /// matToTexture2D call on camera-sized images.
        /// </summary>
        Color32[] colors;


        // Should the front facing camera be used?
        public bool shouldUseFrontFacing;

        /// <summary>
        /// Current camera frame in RGBA after the orientation flips in Update. It is the source for
        /// both marker search and the perspective warp.
        /// </summary>
        private Mat rgbaMat;
        private Mat isim;
        /// <summary>
        /// Display copy of the frame with guide boxes and found markers drawn on it, which keeps
        /// overlays out of the image being analysed.
        /// </summary>
        private Mat rgbaMat2;
        private Mat rgbaMat3;
        private Mat optik90degree;
        /// <summary>
        /// Reused each frame to hold the grayscale frame, then its threshold, then its edge image
        /// for the contour search.
        /// </summary>
        Mat matOpFlowThis;
        Mat matOpFlowPrev;
        MatOfPoint MOPcorners;
        MatOfPoint2f mMOP2fptsThis;
        MatOfPoint2f mMOP2fptsPrev;
        MatOfPoint2f mMOP2fptsSafe;
        MatOfByte mMOBStatus;
        MatOfFloat mMOFerr;

        private Texture2D texture;
        /// <summary>
        /// Stays false until init has allocated every buffer; Update returns at once while it is
        /// false.
        /// </summary>
        private bool initDone = false;
        /// <summary>
        /// Last orientation seen, so Update redoes the layout only when the screen orientation
        /// changes.
        /// </summary>
        private ScreenOrientation screenOrientation;

        /// <summary>
        /// Set by KeyPoints_Frs for the current warp. It is true only if all three alignment spots
        /// read as filled.
        /// </summary>
        private bool secOK = false;
        Color32[] c;
        Color32[] c2;
        /// <summary>
        /// Frame size read straight after the camera starts playing; the buffers use the sizes read
        /// after the first frame instead.
        /// </summary>
        int W, H;
        bool isQuit;
        public string LastResult;
        bool shouldEncodeNow;
        public Image OptikImage;
       
        /// <summary>
        /// Entry point. It resets the scan flag, chooses which result panel is visible and
        /// clickable, caps the frame rate and starts camera setup.
        /// </summary>
        void Start()
        {
            // Turns marker detection back on. Update skips contour scanning while this flag is
            // false, and it becomes false after a sheet is accepted.
            mydata.yeniOptik = true;
            // When mydata.Ogrenci is set, the score panel is shown and takes input. Otherwise the
            // list panel does.
            if (mydata.Ogrenci)
            {
                cvListe.alpha = 0;
                cvListe.blocksRaycasts = false;

                cvPuan.alpha = 1;
                cvPuan.blocksRaycasts = true;
            }
            else
            {
                cvListe.alpha = 1;
                cvPuan.alpha = 0;
                cvListe.blocksRaycasts = true;
                cvPuan.blocksRaycasts = false;
            }
            // Caps rendering at 32 frames per second, which also limits how often Update can
            // process a camera frame.
            Application.targetFrameRate = 32;
            StartCoroutine(init());
        }

        /// <summary>
        /// Opens a camera and allocates every buffer Update needs. It runs as a coroutine so it can
        /// wait across frames for the first real camera image.
        /// </summary>
        private IEnumerator init()
        {
            // On a repeat call, the old camera is stopped and every Mat allocated below is
            // released before new ones are created. initDone drops to false so Update pauses
            // meanwhile.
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

                // Takes the first device whose facing matches shouldUseFrontFacing.
                if (WebCamTexture.devices[cameraIndex].isFrontFacing == shouldUseFrontFacing)
                {

                    Debug.Log(cameraIndex + " name " + WebCamTexture.devices[cameraIndex].name + " isFrontFacing " + WebCamTexture.devices[cameraIndex].isFrontFacing);
                    webCamDevice = WebCamTexture.devices[cameraIndex];
                    webCamTexture = new WebCamTexture(webCamDevice.name, width, height);

                    break;
                }
            }
            // With no matching device, it falls back to the first one. This needs at least one
            // camera, because devices[0] is indexed without a check.
            if (webCamTexture == null)
            {
                webCamDevice = WebCamTexture.devices[0];
                webCamTexture = new WebCamTexture(webCamDevice.name, width, height);

            }
            Debug.Log("width " + webCamTexture.width + " height " + webCamTexture.height + " fps " + webCamTexture.requestedFPS);

            webCamTexture.Play();
            // These are read right after Play, before a frame has arrived, so they may differ from
            // the final frame size.
            W = webCamTexture.width;
            H = webCamTexture.height;

            // Polls once per frame until the camera delivers its first image, then allocates and
            // leaves the loop.
            while (true)
            {
                //If you want to use webcamTexture.width and webcamTexture.height on iOS, you have to wait until webcamTexture.didUpdateThisFrame == 1, otherwise these two values will be equal to 16. (http://forum.unity3d.com/threads/webcamtexture-and-error-0x0502.123922/)
                if (webCamTexture.didUpdateThisFrame)
                {
                    Debug.Log("width " + webCamTexture.width + " height " + webCamTexture.height + " fps " + webCamTexture.requestedFPS);
                    Debug.Log("videoRotationAngle " + webCamTexture.videoRotationAngle + " videoVerticallyMirrored " + webCamTexture.videoVerticallyMirrored + " isFrongFacing " + webCamDevice.isFrontFacing);


                    // Every buffer is sized from this first real frame. colors and texture must
                    // match rgbaMat's dimensions for the Utils conversions.
                    colors = new Color32[webCamTexture.width * webCamTexture.height];
                    // 200 rows by 30 columns with four 8-bit channels.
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
                  // Starts at the warped-sheet size; Update later replaces it with a frame-sized
                  // texture.
                  resultImage = new Texture2D(optikWidth, optikHeight, TextureFormat.RGBA32, false);
                    c2 = new Color32[webCamTexture.width * webCamTexture.height];
                    gameObject.GetComponent<Renderer>().material.mainTexture = texture;

                    updateLayout();

                    screenOrientation = Screen.orientation;
                    // Set last, so Update starts only once every buffer above exists.
                    initDone = true;
                    break;
                }
                else
                {
                    // Yields one frame, then checks didUpdateThisFrame again.
                    yield return 0;
                }
            }
        }

        /// <summary>
        /// Sizes and rotates the display quad and the main orthographic camera so the whole camera
        /// frame fits on screen.
        /// </summary>
        private void updateLayout()
        {

            gameObject.transform.localRotation = new Quaternion(0, 0, 0, 0);
            // Scales the quad to the frame's pixel size so one world unit equals one camera pixel.
            // The orthographic sizes below are therefore in camera pixels.
            gameObject.transform.localScale = new Vector3(webCamTexture.width, webCamTexture.height, 1);
            // Frames reported at 90° or 270° are turned a quarter turn on screen.
            if (webCamTexture.videoRotationAngle == 90 || webCamTexture.videoRotationAngle == 270)
            {
                gameObject.transform.eulerAngles = new Vector3(0, 0, -90);
            }

            float width = 0, height = 0;


            // For rotated frames the on-screen width and height swap, so the fit below uses the
            // displayed dimensions. Any other angle leaves both at 0.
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


            // The smaller scale says which side limits the fit. Example: a 320×240 frame at 0° on
            // a 1080×1920 screen gives widthScale 3.375 and heightScale 8, so the width fits and
            // the orthographic size is 320·1920/1080/2 ≈ 284.4.
            float widthScale = (float)Screen.width / width;
            float heightScale = (float)Screen.height / height;
            if (widthScale < heightScale)
            {
                // On screens exactly 800 pixels wide, a fixed 1280/720 ratio replaces the real
                // screen ratio. A 320-unit width then gives 320·1280/720/2 ≈ 284.4.
                if (Screen.width == 800)
                {
                    Camera.main.orthographicSize = (width * 1280 / 720) / 2;
                }
                else
                {
                    Camera.main.orthographicSize = (width * (float)Screen.height / (float)Screen.width) / 2;

                }
            }
            else
            {
                // Otherwise the frame's height fills the screen height.
                Camera.main.orthographicSize = height / 2;

            }
        }

        /// <summary>
        /// Runs the whole scan for each new camera frame. It shows either the guide view or, once a
        /// sheet is read, the graded sheet.
        /// </summary>
        void Update()
        {

            if (!initDone)
                return;

            // Redoes the layout when the device is rotated, because the camera's reported rotation
            // decides the quad's turn and fit.
            if (screenOrientation != Screen.orientation)
            {
                screenOrientation = Screen.orientation;
                updateLayout();
            }



            // Work happens only on frames that brought a new camera image; between them the last
            // texture stays on screen.
            if (webCamTexture.didUpdateThisFrame)
            {

                if (c == null)
                {
                    c = webCamTexture.GetPixels32();
                }

                // Copies the current camera pixels into rgbaMat, using colors as the intermediate
                // buffer.
                Utils.webCamTextureToMat(webCamTexture, rgbaMat, colors);

                // flip to correct direction.
                if (webCamDevice.isFrontFacing)
                {
                    // Front camera: a horizontal mirror (flip code 1) at 0° and 270°, and a
                    // vertical flip (code 0) at 90° and 180°.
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
                    // Back camera: frames at 180° or 270° are flipped on both axes (code -1),
                    // which equals a half turn. Frames at 0° and 90° stay as delivered.
                    if (webCamTexture.videoRotationAngle == 180)
                    {
                        Core.flip(rgbaMat, rgbaMat, -1);
                    }
                    else if (webCamTexture.videoRotationAngle == 270)
                    {
                        Core.flip(rgbaMat, rgbaMat, -1);
                    }
                }
                // Later drawing goes on rgbaMat2, so the thresholding and warp below always read
                // an unmarked frame.
                rgbaMat.copyTo(rgbaMat2);

              // Draws the four 70×70 corner guide boxes on the display copy. They outline the same
              // zones where markers are accepted below.
              Imgproc.rectangle(rgbaMat2, new Point(rgbaMat.size().width - 70, 0), new Point(rgbaMat.size().width - 1, 70), new Scalar(255, 0, 0, 255), 1);
                Imgproc.rectangle(rgbaMat2, new Point(0, 0), new Point(70, 70), new Scalar(255, 0, 0, 255), 1);
                Imgproc.rectangle(rgbaMat2, new Point(70, rgbaMat.size().height - 70), new Point(0, rgbaMat.size().height - 1), new Scalar(255, 0, 0, 255), 1);
                Imgproc.rectangle(rgbaMat2, new Point(rgbaMat.size().width - 70, rgbaMat.size().height - 70), new Point(rgbaMat.size().width - 1, rgbaMat.size().height - 1), new Scalar(255, 0, 0, 255), 1);

                
                // Marker search runs only while mydata.yeniOptik is true. While it is false no
                // points are set, so the frame falls through to the plain guide view.
                if (mydata.yeniOptik)
                {
                    Imgproc.cvtColor(rgbaMat, matOpFlowThis, Imgproc.COLOR_RGBA2GRAY);

                    int maxValue = 255;
                    int blockSize = 61; int meanOffset = 20;
                    // A pixel becomes 255 when it is at least meanOffset darker than the mean of
                    // its 61×61 neighbourhood, so dark ink turns white. blockSize must stay odd and
                    // above 1.
                    Imgproc.adaptiveThreshold(matOpFlowThis, matOpFlowThis, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);
                    // Canny on the binary image reduces the white regions to one-pixel outlines
                    // for findContours.
                    Imgproc.Canny(matOpFlowThis, matOpFlowThis, 200, 300, 3, false);

                    List<MatOfPoint> Contours = new List<MatOfPoint>();
                    // RETR_LIST returns every contour in a flat list with no nesting, so both the
                    // inner and outer edges of a marker get tested.
                    Imgproc.findContours(matOpFlowThis, Contours, new Mat(), Imgproc.RETR_LIST, Imgproc.CHAIN_APPROX_SIMPLE);

                    for (int i = 0; i < Contours.Count; i++)
                    {
                        MatOfPoint tpMatPoint = Contours[i];
                        MatOfPoint2f tpMatPoint2f = new MatOfPoint2f(tpMatPoint.toArray());
                        MatOfPoint2f tpApproPoint2f = new MatOfPoint2f();
                        // Simplifies each contour with a 3-pixel tolerance. Only shapes that
                        // reduce to exactly four vertices go on as square candidates.
                        Imgproc.approxPolyDP(tpMatPoint2f, tpApproPoint2f, 3, true);

                        if (tpApproPoint2f.total() == 4)
                        {
                            MatOfPoint tpApproPoint = new MatOfPoint(tpApproPoint2f.toArray());
                            OpenCVForUnity.Rect rec = Imgproc.boundingRect(tpApproPoint);

                            // Keeps boxes whose width and height are both between 9 and 19 pixels,
                            // so larger squares and tiny specks are dropped.
                            if (rec.width < 20 && rec.height < 20 && rec.width>8 && rec.height>8)
                            {
                                // Drops candidates whose left edge lies in the central band 130 <
                                // x < width−130. With a 320-wide frame that is x from 131 to 189.
                                if (rec.x > 130 && rec.x < (rgbaMat.width()-130))
                                {
                                    continue;
                                }

                                // A box lying wholly left of x=70 whose top is below height−70 is
                                // the bottom-left marker, and its bottom-left corner is kept. Each
                                // point is set only once per frame, so the first contour that
                                // matches wins.
                                if (p1Point == null && rec.x + rec.width < 70 && rec.y > matOpFlowThis.height()-70)
                                {
                                    p1Point = new Point(rec.x, rec.y + rec.height);
                                    Imgproc.rectangle(rgbaMat2, new Point(rec.x, rec.y), new Point(rec.x+rec.width, rec.y+rec.height), new Scalar(255, 0, 0, 255), 2);
                                }

                                // Top-left marker: the box lies wholly within the top-left 70×70
                                // zone, and its top-left corner is kept.
                                if (p2Point == null && rec.x + rec.width < 70 && rec.y + rec.height < 70)
                                {
                                   
                                        p2Point = new Point(rec.x, rec.y);
                                    Imgproc.rectangle(rgbaMat2, new Point(rec.x, rec.y), new Point(rec.x + rec.width, rec.y + rec.height), new Scalar(255, 0, 0, 255), 2);
                                }
                                // Bottom-right marker: only the box's left edge and top edge are
                                // tested against the zone, and its bottom-right corner is kept.
                                if (p3Point == null && rec.x  > matOpFlowThis.width() - 70 && rec.y > matOpFlowThis.height() - 70)
                                {
                                    
                                        p3Point = new Point(rec.x + rec.width, rec.y + rec.height);
                                        Imgproc.rectangle(rgbaMat2, new Point(rec.x, rec.y), new Point(rec.x + rec.width, rec.y + rec.height), new Scalar(255, 0, 0, 255), 2);
                                }
                                // Top-right marker: the left edge must be past width−70 and the
                                // bottom above y=70, and its top-right corner is kept.
                                if (p4Point == null && rec.x > matOpFlowThis.width() - 70 && rec.y  + rec.height < 70)
                                {
                                        p4Point = new Point(rec.x + rec.width, rec.y);
                                    Imgproc.rectangle(rgbaMat2, new Point(rec.x, rec.y), new Point(rec.x + rec.width, rec.y + rec.height), new Scalar(255, 0, 0, 255), 2);
                                }
                              
                            }
                        }
                    }
                }

                // Only a frame with all four markers reaches the warp. Any other frame takes the
                // else branch, which clears the points and shows the guide view.
                if (p1Point != null && p2Point != null && p3Point != null && p4Point != null)
                {
                    // Releases the previous result texture before making one the size of the
                    // camera frame.
                    Destroy(resultImage);
                  resultImage = new Texture2D(rgbaMat.cols(), rgbaMat.rows(), TextureFormat.RGBA32, false);

                    // Starts with the frame's width and height swapped; warpPerspective
                    // reallocates it to 320×224 with rgbaMat's four channels.
                    Mat Output = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);

                    List<Point> Points = new List<Point>();

                    // The source order p1, p2, p3, p4 must match the target order below point for
                    // point.
                    Points.Add(p1Point);
                    Points.Add(p2Point);
                    Points.Add(p3Point);
                    Points.Add(p4Point);



                    Mat imageSource = Converters.vector_Point2f_to_Mat(Points);
                    Point p5 = new Point(optikWidth, 0);
                    Point p6 = new Point(optikWidth, optikHeight);
                    Point p7 = new Point(0, 0);
                    Point p8 = new Point(0, optikHeight);

                    List<Point> PointsTarget = new List<Point>();
                    // Targets are added in the same order as the sources: p1→(0,224), p2→(0,0),
                    // p3→(320,224) and p4→(320,0). The outer corners of the markers become the
                    // corners of the warped image. Reordering either list would mirror or twist
                    // the sheet.
                    PointsTarget.Add(p8);
                    PointsTarget.Add(p7);
                    PointsTarget.Add(p6);
                    PointsTarget.Add(p5);

                    Mat imageTarget = Converters.vector_Point2f_to_Mat(PointsTarget);


                    Mat perspectiveTransform = Imgproc.getPerspectiveTransform(imageSource, imageTarget);
                    // Output is the flattened sheet, 320 wide by 224 high, on which all the fixed
                    // sample coordinates are based.
                    Imgproc.warpPerspective(rgbaMat, Output, perspectiveTransform, new Size(optikWidth, optikHeight));

                    // Cleared before each check, so a stale true from an earlier sheet cannot pass
                    // this one.
                    secOK = false;

                    string strHeader = "0";

                    // KeyPoints_Frs sets secOK before its first yield, and StartCoroutine runs a
                    // coroutine synchronously up to that yield. So the next line already sees this
                    // sheet's result, and the 0.1 s wait only delays the coroutine's end.
                    StartCoroutine(KeyPoints_Frs(Output, "11540"));
                    if (secOK)
                        strHeader = "1";
                    Debug.Log(strHeader);

                    // A failed alignment check shows the guide view and leaves scanning on for the
                    // next frame.
                    if (strHeader == "0")
                    {
                        Utils.matToTexture2D(rgbaMat2, texture, colors);
                        gameObject.GetComponent<Renderer>().material.mainTexture = texture;
                    }
                    else
                    {
                        // A new student record is made for every aligned frame. The test is looked
                        // up by mydata.qr, and ogrenci.test is pointed at it before CEVAPOKU_Frs
                        // writes its counts through mydata.ogrenci.test.
                        mydata.ogrenci = new OgrenciClass();
                        mydata.test = dbManager.TestGetir2(mydata.qr);
                        mydata.ogrenci.test = mydata.test;
                        // A null lookup leads to the error branch below: it plays sound 2, stops
                        // the camera and shows a message.
                        if (mydata.test != null)
                        {
                            // Like KeyPoints_Frs, this coroutine grades fully before its first
                            // yield. Section 0's counts and answer string are therefore written
                            // before kontrol reads them.
                            StartCoroutine(CEVAPOKU_Frs(Output));
                            // kontrol returns true only when this reading matches the three before
                            // it. Until then the frame is only recorded, and scanning goes on with
                            // the next camera frame.
                            if (kontrol(mydata.test))
                            {
                                
                                    testAdi.text = mydata.test.testAdi;
                                testBaslik.text = mydata.test.testBaslik;
                                mText.text = string.Empty;
                               
                            // Stops marker search, so later frames only show the guide view until
                            // a new scan is started.
                            mydata.yeniOptik = false;
                            // Keeps the answer key as one entry per comma-separated item, and the
                            // student's answers as one string per character, blanks and '*'
                            // included.
                            mydata.cevaplar = mydata.test.testBolumler.Bolumlerim[0].bolumCevapAnahtari_A.Split(',');
                            char[] charArray = mydata.test.testBolumler.Bolumlerim[0].bolumOgrenciCevaplari.ToCharArray();
                            mydata.OgrCevaplar = new string[charArray.Length];
                            for (int i = 0; i < charArray.Length; i++)
                            {
                                mydata.OgrCevaplar[i] = charArray[i].ToString();
                            }
                            // The section-0 counts just written by CEVAPOKU_Frs become the
                            // student's totals, with net equal to correct.
                            mydata.ogrenci.toplamDogru = mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumDogru;
                            mydata.ogrenci.toplamYanlis = mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumYanlis;
                            mydata.ogrenci.toplamBos = mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumBos;
                            mydata.ogrenci.toplamNet = mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumNet;

                            try
                            {
                                // The score is the percentage of correct answers over the number
                                // of key entries. For example, 12 correct out of 20 keys gives 60.
                                // A negative result is clamped to 0, and any exception also leaves
                                // 0.
                                mydata.ogrenci.toplamPuan = 100 * mydata.ogrenci.toplamDogru /
                                                            mydata.ogrenci.test.testBolumler.Bolumlerim[0]
                                                                .bolumCevapAnahtari_A.Split(',').Length;
                                if (mydata.ogrenci.toplamPuan < 0)
                                    mydata.ogrenci.toplamPuan = 0;
                            }
                            catch (Exception)
                            {
                                mydata.ogrenci.toplamPuan = 0;
                    
                            }
                    // The accepted record joins the shared result list before this frame ends.
                    mydata.kttOgrenciler.Add(mydata.ogrenci);
                    // Sound 1 marks an accepted sheet, either spoken or as a beep depending on
                    // mydata.speechActive.
                    if (mydata.speechActive)
                    {
                        StartCoroutine(sp.SpeechPlay(1));
                    }
                    else
                    {
                        StartCoroutine(sp.BipPlay(1));
                    }
                            // LoadScene does not unload this scene at once, so the lines below
                            // still run in this frame and still fill mydata.ogrenci.
                            if (mydata.Ogrenci)
                            {
                                SceneManager.LoadScene("hesapla");
                            }
                            else
                            {
                                cv.alpha = 1;
                            }
                            Handheld.Vibrate();
                    // Called directly to stop the camera, so this frame is the last one processed.
                    OnDisable();

                            // Output already carries the green and red dots drawn by CEVAPOKU_Frs,
                            // so this texture shows the graded sheet.
                            Texture2D optikTexture = new Texture2D(optikWidth, optikHeight, TextureFormat.RGBA32, false);
                            mydata.ogrenci.optik = optikTexture;
                            Utils.matToTexture2D(Output, optikTexture);

                            // etiket holds five '|'-separated fields: x, y, width and height of
                            // the label crop within the 320×224 sheet, then an orientation flag.
                            // The crop must lie inside the sheet.
                            string[] temp = mydata.test.etiket.Split('|');
                            Mat rectCrop = Output.submat(new OpenCVForUnity.Rect(new Point(System.Convert.ToInt32(temp[0]), System.Convert.ToInt32(temp[1])), new OpenCVForUnity.Size(System.Convert.ToInt32(temp[2]), System.Convert.ToInt32(temp[3]))));
                            // With flag "Y", a transpose followed by a horizontal flip turns the
                            // crop a quarter turn clockwise, so the texture is built height by
                            // width. For example, "10|20|100|30|Y" gives a 30×100 texture.
                            if (temp[4] == "Y")
                            {
                                Core.transpose(rectCrop, rectCrop);
                                    Core.flip(rectCrop, rectCrop, 1);
                                    
                                    Texture2D etiketTexture = new Texture2D(System.Convert.ToInt32(temp[3]), System.Convert.ToInt32(temp[2]), TextureFormat.RGBA32, false);
                                Utils.matToTexture2D(rectCrop, etiketTexture);
                                
                                etiketTexture.Apply();

                                imgIsim.sprite = Sprite.Create(etiketTexture, new UnityEngine.Rect(0f, 0f, etiketTexture.width, etiketTexture.height), new Vector2(0.5f, 0.5f));
                                mydata.ogrenci.isim = etiketTexture;
                            }
                            else
                            {
                                    // Any other flag keeps the crop upright at width by height.
                                    Texture2D etiketTexture = new Texture2D(System.Convert.ToInt32(temp[2]), System.Convert.ToInt32(temp[3]), TextureFormat.RGBA32, false);
                                Utils.matToTexture2D(rectCrop, etiketTexture);
                                etiketTexture.Apply();
                                
                                imgIsim.sprite = Sprite.Create(etiketTexture, new UnityEngine.Rect(0f, 0f, etiketTexture.width, etiketTexture.height), new Vector2(0.5f, 0.5f));
                                mydata.ogrenci.isim = etiketTexture;
                            }


                            // Replaces the live view with the graded sheet.
                            gameObject.GetComponent<Renderer>().material.mainTexture = optikTexture;
                            }
                            
                        }
                        else
                        {
                            // Sound 2 marks a sheet whose test could not be found.
                            if (mydata.speechActive)
                            {
                                StartCoroutine(sp.SpeechPlay(2));
                            }
                            else
                            {
                                StartCoroutine(sp.BipPlay(2));
                            }
                            Handheld.Vibrate();
                            OnDisable();
                            secOK = false;
                            Texture2D optikTexture = new Texture2D(optikWidth, optikHeight, TextureFormat.RGBA32, false);
                            Utils.matToTexture2D(Output, optikTexture);

                            gameObject.GetComponent<Renderer>().material.mainTexture = optikTexture;
                            // Shows the message text with the flattened sheet; marker search stays
                            // on because yeniOptik is not cleared here.
                            mText.text = "Teste ait cevap anahtarı bulunamadı!\nLütfen uygulamayı güncelleyiniz.";
                        }
                    }


                    // Releases this frame's native Mats; all four are created anew on the next
                    // aligned frame.
                    Output.Dispose();
                    imageSource.Dispose();
                    imageTarget.Dispose();
                    perspectiveTransform.Dispose();

                    // Cleared so the next frame must find all four markers again from scratch.
                    p1Point = null;
                    p2Point = null;
                    p3Point = null;
                    p4Point = null;
                    p5Point = null;
                    p6Point = null;
                }
                else
                {
                    // Same reset on frames without four markers, then the guide view with any
                    // found markers is displayed.
                    p1Point = null;
                    p2Point = null;
                    p3Point = null;
                    p4Point = null;
                    p5Point = null;
                    p6Point = null;
                    Utils.matToTexture2D(rgbaMat2, texture, colors);
                    gameObject.GetComponent<Renderer>().material.mainTexture = texture;
                }
                
            }

        }

        /// <summary>
        /// Checks that three fixed spots on the warped sheet are dark. It sets secOK to true only
        /// when every spot passes, and the caller treats that as a correctly aligned, recognised
        /// sheet.
        /// </summary>
        IEnumerator KeyPoints_Frs(Mat outputMat, string sayi)
        {
            bool detected = true;

            

            int kolonBaslangic = 0;
            int cevap = 0;
            List<Point> ansPoint = new List<Point>();
            int secimSayisi = 0;


            // copyTo reallocates ansMat to Output's size and type, so the constructor's sizes do
            // not matter.
            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);

            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            int maxValue = 255;
            int blockSize = 61; int meanOffset = 10;
            // Offset 10 is milder than the 20 used in Update, so fainter printed marks still turn
            // white here.
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);

            // After integer truncation the spots are (5,112), (314,112) and (160,218): left
            // middle, right middle and bottom centre of the 320×224 sheet.
            Point[] pList = new Point[3];
            pList[0] = new Point(5.5, 112);
            pList[1] = new Point(314.5, 112);
            pList[2] = new Point(160, 218.5);
            int sayici = 0;

            for (int i = 0; i < pList.Length; ++i)
            {
                int x = (int)pList[i].x;
                int y = (int)pList[i].y;

                // Samples a five-pixel cross: the centre and its four neighbours. Each spot
                // therefore needs a one-pixel margin inside the image.
                double[] data = ansMat.get(y, x + 1);
                double[] data2 = ansMat.get(y, x - 1);
                double[] data3 = ansMat.get(y, x);
                double[] data4 = ansMat.get(y + 1, x);
                double[] data5 = ansMat.get(y - 1, x);


                if (data[0] == 255)
                {
                    sayici++;
                }

                if (data2[0] == 255)
                {
                    sayici++;
                }

                if (data3[0] == 255)
                {
                    sayici++;
                }

                if (data4[0] == 255)
                {
                    sayici++;
                }

                if (data5[0] == 255)
                {
                    sayici++;
                }

                // More than 3 means at least four of the five samples are white.
                if (sayici > 3)
                {
                    cevap = i;
                    secimSayisi++;
                }
                else
                {
                    // One weak spot makes detected false, and later spots cannot set it back.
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
            }
            else
            {
                secOK = false;
            }

            // Runs after secOK is already set, so the caller never waits on this delay.
            yield return new WaitForSeconds(0.1f);

        }


        /// <summary>
        /// Reads a 16-bubble code from two columns of eight on the warped sheet and looks up the
        /// test with it.
        /// </summary>
        IEnumerator TESTNOOKU_Frs(Mat outputMat)
        {
            string sonuc = string.Empty;
            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);

            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            // The 5×5 blur softens noise before thresholding so single stray pixels count less.
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0, 0);
            int maxValue = 255;
            int blockSize = 61; int meanOffset = 10;
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);

            int soruSayim = 2;
            int secenekSayim = 8;
            int sayici = 0;

            for (var j = 0; j < soruSayim; j++)
            {
                for (var i = 0; i < secenekSayim; i++)
                {


                    int x = 0;
                    int y = 0;
                    // Column j is at x = 252 + 16.5·j (252 or 268), and row i at y = 77 + 17·i (77
                    // to 196). Columns are read in the outer loop, so the first eight characters
                    // describe column 0. For example, only the third bubble of column 0 filled
                    // gives "0010000000000000".
                    y = 77 + i * 17;
                    x = (int)(252 + j * 16.5);

                    double[] data = ansMat.get(y, x + 1);
                    double[] data2 = ansMat.get(y, x - 1);
                    double[] data3 = ansMat.get(y, x);
                    double[] data4 = ansMat.get(y + 1, x);
                    double[] data5 = ansMat.get(y - 1, x);


                    if (data[0] == 255)
                    {

                        sayici++;
                    }

                    if (data2[0] == 255)
                    {
                        sayici++;
                    }

                    if (data3[0] == 255)
                    {
                        sayici++;
                    }

                    if (data4[0] == 255)
                    {
                        sayici++;
                    }

                    if (data5[0] == 255)
                    {
                        sayici++;
                    }

                    // At least two of the five samples white counts as a filled bubble ('1').
                    if (sayici > 1)
                    {
                        sonuc += "1";
                    }
                    else
                    {
                        sonuc += "0";
                    }
                    Debug.Log("Test No:" + sonuc);
                    sayici = 0;

                }
            }
            Debug.Log("Test No:" + sonuc);
            // Overwrites mydata.test with the test found for this code.
            mydata.test = dbManager.TestGetir2(sonuc);



            yield return new WaitForSeconds(0.1f);

        }

        /// <summary>
        /// Reads one answer per question in the answer key from fixed bubble positions on the
        /// warped sheet. It counts correct, wrong and blank answers, draws a coloured dot on each
        /// mark in outputMat, and writes the totals into section 0 of the test.
        /// </summary>
        IEnumerator CEVAPOKU_Frs(Mat outputMat)
        {
            int dogruSayisi = 0;
            int yanlisSayisi = 0;
            int bosSayisi = 0;
            // Answer key A for section 0. Each entry is compared as a whole string with the single
            // letter read for that question.
            string[] tempSplit = mydata.test.testBolumler.Bolumlerim[0].bolumCevapAnahtari_A.Split(',');
            string OgrenciCevaplari = string.Empty;
            // Default option letters; field 0's KARAKTER replaces them below.
            char[] charArray = "ABCDE".ToCharArray();

            Mat ansMat = new Mat(outputMat.width(), outputMat.height(), CvType.CV_8UC1);
            outputMat.copyTo(ansMat);

            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0, 0);
            int maxValue = 255;
            int blockSize = 61; int meanOffset = 10;
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, Imgproc.ADAPTIVE_THRESH_MEAN_C, Imgproc.THRESH_BINARY_INV, blockSize, meanOffset);
            // There is one question per comma-separated entry in key A. The number of options
            // comes from the first field: its height when ALAN_MODE is NORMAL, otherwise its width.
            int soruSayim = tempSplit.Length;
            // Row index within the current column, cycling from 0 to 7.
            int soruSayimCount = 0;
            int secenekSayim =4;

            // Field 0's KARAKTER supplies the letter for each option index. It needs at least
            // secenekSayim characters, because a mark in option i indexes it.
            Alan a = mydata.test.testFMT.ALANLAR[0];
                charArray = a.KARAKTER.ToCharArray();

                // For example, a NORMAL field with Y1=3 and Y2=6 gives 4 options; in any other
                // mode the X span counts instead.
                if (a.ALAN_MODE == Alan.ALANMODE.NORMAL)
                    secenekSayim = (a.Y2 - a.Y1) + 1;
                else
                    secenekSayim = (a.X2 - a.X1) + 1;
                int sayici = 0;
            // Top-left bubble of the first column on the 320×224 sheet.
            double xCoor = 65;
            double yCoor = 60;

            for (var j = 0; j < soruSayim; j++)
            {
                List<Point> ansPoint = new List<Point>();
                List<int> ansInt = new List<int>();
                for (var i = 0; i < secenekSayim; i++)
                {

                    int x = 0;
                    int y = 0;

                        // Options are 20 pixels apart and rows 19.7 apart, truncated to ints. For
                        // question 9 (j=9) the row is 1, so option 1 sits at x=188+20=208 and
                        // y=(int)(60+19.7)=79.
                        x = (int)(xCoor + i * 20);
                        y = (int)(yCoor + soruSayimCount * 19.7);

                  
                    double[] data = ansMat.get(y, x + 1);
                    double[] data2 = ansMat.get(y, x - 1);
                    double[] data3 = ansMat.get(y, x);
                    double[] data4 = ansMat.get(y + 1, x);
                    double[] data5 = ansMat.get(y - 1, x);


                    if (data[0] == 255)
                    {

                        sayici++;
                    }

                    if (data2[0] == 255)
                    {
                        sayici++;
                    }

                    if (data3[0] == 255)
                    {
                        sayici++;
                    }

                    if (data4[0] == 255)
                    {
                        sayici++;
                    }

                    if (data5[0] == 255)
                    {
                        sayici++;
                    }

                    // At least two of the five samples white counts as marked.
                    if (sayici > 1)
                    {
                        ansInt.Add(i);
                        ansPoint.Add(new Point(x, y));
                    }

                    sayici = 0;

                }
                // After eight questions the row index wraps to 0 and x moves to the second column
                // at 188.
                soruSayimCount++;
                if (soruSayimCount == 8)
                {
                    soruSayimCount = 0;
                }
                // xCoor is only ever set to 188, so every question from the ninth on is read
                // there, with rows repeating every eight.
                if (soruSayimCount == 0)
                {
                    xCoor = 188;
                }


                
                // No mark means blank: a space goes into the answer string.
                if (ansPoint.Count == 0)
                {
                    OgrenciCevaplari += " ";
                    bosSayisi = bosSayisi + 1;
                }
                else if (ansPoint.Count == 1)
                {
                    // One mark adds its option letter, and it is correct when that letter equals
                    // the key entry.
                    OgrenciCevaplari += charArray[ansInt[0]];
                    
                    if (charArray[ansInt[0]].ToString() == tempSplit[j])
                    {

                        dogruSayisi = dogruSayisi + 1;
                        
                        // A 1×1 rectangle drawn with thickness 5 makes a small dot. The Mat is
                        // RGBA, so (0,255,0) is green and (255,0,0) below is red.
                        Imgproc.rectangle(outputMat, ansPoint[0], new Point(ansPoint[0].x +1, ansPoint[0].y+1), new Scalar(0, 255, 0, 255), 5);
                    }
                    else
                    {
                        yanlisSayisi = yanlisSayisi + 1;

                        Imgproc.rectangle(outputMat, ansPoint[0], new Point(ansPoint[0].x + 1, ansPoint[0].y + 1), new Scalar(255, 0, 0, 255), 5);
                    }
                }
                else
                {
                    // Several marks in one question count as wrong, are recorded as '*', and each
                    // mark gets a red dot.
                    yanlisSayisi = yanlisSayisi + 1;
                    OgrenciCevaplari += "*";
                    foreach (var p in ansPoint)
                    {
                        Imgproc.rectangle(outputMat, p, new Point(p.x+1, p.y+1), new Scalar(255, 0, 0, 255), 5);
                    }


                }
                ansPoint.Clear();
                ansInt.Clear();
            }
            // Net equals the number correct, so wrong answers carry no penalty here.
            mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumDogru = dogruSayisi;
            mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumYanlis = yanlisSayisi;
            mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumBos = bosSayisi;
            mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumNet = dogruSayisi;
            mydata.ogrenci.test.testBolumler.Bolumlerim[0].bolumOgrenciCevaplari = OgrenciCevaplari;
            
            // Shows the three counts on the result label.
            ogrenciSonuc.text = "\nDoğru: " + dogruSayisi + "  -  Yanlış: " + yanlisSayisi + "  -  Boş: " + bosSayisi;
            Debug.Log(ogrenciSonuc.text);

            yield return new WaitForSeconds(0.1f);
        }



        /// <summary>
        /// Grades each section from values already read into the test format's fields, and draws
        /// circles on outputMat. Section type 1 is scored character by character against booklet
        /// key A or B, with letter codes that accept more than one answer.
        /// </summary>
        IEnumerator KTT(Mat outputMat)
        {
            foreach (Bolum b in mydata.test.testBolumler.Bolumlerim)
            {
                string[] tempSplit;
                List<List<Point>> ansPointList = new List<List<Point>>();
                
                // The formula lists field indices joined by '+', for example "2+3". A formula
                // without '+' names a single field.
                if (b.bolumCevapFormulu.Contains("+"))
                {
                    tempSplit = b.bolumCevapFormulu.Split('+');
                }
                else
                {
                    tempSplit = new string[1];
                    tempSplit[0] = b.bolumCevapFormulu;
                }

                for (int j = 0; j < tempSplit.Length; j++)
                {
                    try
                    {
                        // Appends the field's read answers to the section's answer string, and its
                        // point lists to ansPointList, so that question i lines up with
                        // ansPointList[i].
                        int a = int.Parse(tempSplit[j]);
                        b.bolumOgrenciCevaplari += mydata.test.testFMT.ALANLAR[a].OKUNAN_DEGER;
                        ansPointList.AddRange(mydata.test.testFMT.ALANLAR[a].points);
                    }
                    catch (UnityException e)
                    {
                        mText.text = "Hata 1: " + e.ToString();
                    }
                }
                // Only section type 1 is scored here. Counts are added to whatever values the
                // section already holds and are not reset in this method.
                if (b.bolumTipi == 1)
                {
                    char[] charArray;
                    // Booklet "B" uses key B; any other value uses key A.
                    if (b.bolumkitapcikTuru == "B")
                    {
                        charArray = b.bolumCevapAnahtari_B.ToCharArray();
                    }else
                    {
                        charArray = b.bolumCevapAnahtari_A.ToCharArray();
                    }
                    char[] ogrencicevaplari = b.bolumOgrenciCevaplari.ToCharArray();
                    // Walks the key's length, so the student answer string and ansPointList need
                    // at least as many entries as the key has characters.
                    for (int i = 0; i < charArray.Length; i++)
                    {
                        // A space is blank, counted with no circle drawn.
                        if (ogrencicevaplari[i] == ' ')
                        {
                            b.bolumBos = b.bolumBos + 1;
                        }
                        else if (ogrencicevaplari[i] == '*')
                        {
                            // '*' means several marks: counted wrong, with a red circle on every
                            // marked point of that question.
                            b.bolumYanlis = b.bolumYanlis + 1;
                            foreach (var p in ansPointList[i])
                            {
                                Imgproc.circle(outputMat, p, circleSize, new Scalar(255, 0, 0, 255), 1);
                            }
                        }
                        else if (charArray[i] == ogrencicevaplari[i])
                        {
                            // An exact match is correct and gets a green circle at the question's
                            // first point.
                            b.bolumDogru = b.bolumDogru + 1;
                            Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else
                        {
                            // Key 'X' skips the question, so a differing answer counts as neither
                            // correct nor wrong.
                            if (charArray[i] == 'X')
                            {
                                continue;
                            }
                            else if (charArray[i] == 'H')
                            {
                                // Key 'H' accepts any non-blank, single answer as correct.
                                b.bolumDogru = b.bolumDogru + 1;
                                Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                            }
                            else if (charArray[i] == 'M')
                            {
                                // Pair codes each accept two letters: M A/B, N A/C, P A/D, R A/E,
                                // S B/C, T B/D, U B/E, V C/D, Y C/E, Z D/E. A matching answer
                                // counts as correct and continue skips the wrong count below.
                                if (ogrencicevaplari[i] == 'A' || ogrencicevaplari[i] == 'B')
                                {
                                    b.bolumDogru = b.bolumDogru + 1;
                                    Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                    continue;
                                }
                            }
                            else if (charArray[i] == 'N')
                            {
                                if (ogrencicevaplari[i] == 'A' || ogrencicevaplari[i] == 'C')
                                {
                                    b.bolumDogru = b.bolumDogru + 1;
                                    Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                    continue;
                                }
                            }
                            else if (charArray[i] == 'P')
                            {
                                if (ogrencicevaplari[i] == 'A' || ogrencicevaplari[i] == 'D')
                                {
                                    b.bolumDogru = b.bolumDogru + 1;
                                    Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                    continue;
                                }
                            }
                            else if (charArray[i] == 'R')
                            {
                                if (ogrencicevaplari[i] == 'A' || ogrencicevaplari[i] == 'E')
                                {
                                    b.bolumDogru = b.bolumDogru + 1;
                                    Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                    continue;
                                }
                            }
                            else if (charArray[i] == 'S')
                            {
                                if (ogrencicevaplari[i] == 'B' || ogrencicevaplari[i] == 'C')
                                {
                                    b.bolumDogru = b.bolumDogru + 1;
                                    Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                    continue;
                                }
                            }
                            else if (charArray[i] == 'T')
                            {
                                if (ogrencicevaplari[i] == 'B' || ogrencicevaplari[i] == 'D')
                                {
                                    b.bolumDogru = b.bolumDogru + 1;
                                    Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                    continue;
                                }
                            }
                            else if (charArray[i] == 'U')
                            {
                                if (ogrencicevaplari[i] == 'B' || ogrencicevaplari[i] == 'E')
                                {
                                    b.bolumDogru = b.bolumDogru + 1;
                                    Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                    continue;
                                }
                            }
                            else if (charArray[i] == 'V')
                            {
                                if (ogrencicevaplari[i] == 'C' || ogrencicevaplari[i] == 'D')
                                {
                                    b.bolumDogru = b.bolumDogru + 1;
                                    Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                    continue;
                                }
                            }
                            else if (charArray[i] == 'Y')
                            {
                                if (ogrencicevaplari[i] == 'C' || ogrencicevaplari[i] == 'E')
                                {
                                    b.bolumDogru = b.bolumDogru + 1;
                                    Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                    continue;
                                }
                            }
                            else if (charArray[i] == 'Z')
                            {
                                if (ogrencicevaplari[i] == 'D' || ogrencicevaplari[i] == 'E')
                                {
                                    b.bolumDogru = b.bolumDogru + 1;
                                    Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                                    continue;
                                }
                            }
                            // Reached by any mismatch that no letter code accepted: counted wrong,
                            // with a red circle at the first point.
                            b.bolumYanlis = b.bolumYanlis + 1;
                            Imgproc.circle(outputMat, ansPointList[i][0], circleSize, new Scalar(255, 0, 0, 255), 1);
                        }
                    }
                    // Net is set equal to the correct count.
                    b.bolumNet = b.bolumDogru;

                }
            }


            // The grading above finishes before this two-second wait.
            yield return new WaitForSeconds(2f);
        }

        /// <summary>
        /// Unity also calls this when the component is disabled. The code calls it directly to stop
        /// the camera once a sheet is handled.
        /// </summary>
        void OnDisable()
        {
            webCamTexture.Stop();
        }

        /// <summary>
        /// Returns to the scene at build index 0.
        /// </summary>
        public void OnBackButton()
        {
            SceneManager.LoadScene(0);
        }
        /// <summary>
        /// Reloads the current scene for a fresh scan. LoadScene is not immediate, so the lines
        /// after it still run on this instance and re-enable marker search.
        /// </summary>
        public void OnNewButton()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            mydata.yeniOptik = true;
            cv.alpha = 0;
            mText.text = string.Empty;
        }
        /// <summary>
        /// Chooses the next scene by test type and by mydata.Ogrenci. Types other than YGS, KTT and
        /// KTT2 do nothing.
        /// </summary>
        public void OnResultButton()
        {
            if (mydata.test.testTipi == "YGS")
            {

                if (mydata.Ogrenci)
                {
                    SceneManager.LoadScene("YgsPuanlama");
                }
                else
                {
                    SceneManager.LoadScene("YgsSinavlar");
                }





            }
            else if (mydata.test.testTipi == "KTT" || mydata.test.testTipi == "KTT2")
            {
                if (mydata.Ogrenci)
                {
                    SceneManager.LoadScene("kttPuanlama");
                }
                else
                {
                    SceneManager.LoadScene("kttSinavlar");
                }




            }
        }



        /// <summary>
        /// Stops the camera and shows resultImage in place of the live view.
        /// </summary>
        public void OnChangeCameraButton()
        {
            OnDisable();
            gameObject.GetComponent<Renderer>().material.mainTexture = resultImage;
        }

        /// <summary>
        /// Builds a path under a Resources folder, using persistentDataPath on Android and dataPath
        /// elsewhere, with name plus ".jpg", and returns it.
        /// </summary>
        string saveImage(string name, Texture2D myImage)
        {
            string path = string.Empty;
            byte[] bytes = myImage.EncodeToPNG();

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
        /// Hides the info panel and stops it from taking clicks.
        /// </summary>
        public void bilgiKapat()
        {
            cgBilgi.alpha = 0;
            cgBilgi.blocksRaycasts = false;
        }

        


        /// <summary>
        /// Accepts a reading only after it repeats. It joins all sections' answer strings and
        /// returns true when that text equals each of the last three stored readings, then clears
        /// the history. Otherwise it appends the text and returns false.
        /// </summary>
        public bool kontrol(Test oc)
        {
            string tut = "";
            foreach (Bolum b in oc.testBolumler.Bolumlerim)
            {
                tut += b.bolumOgrenciCevaplari;
            }

            // Example: starting empty, three equal readings are stored and each returns false. A
            // fourth equal one returns true and empties the list.
            if (mydata.oncekiSonuclar.Count >= 3)
            {
                if (mydata.oncekiSonuclar[mydata.oncekiSonuclar.Count - 1] == tut && mydata.oncekiSonuclar[mydata.oncekiSonuclar.Count - 2] == tut && mydata.oncekiSonuclar[mydata.oncekiSonuclar.Count - 3] == tut)
                {
                    mydata.oncekiSonuclar.Clear();

                    
                    return true;
                }
                else
                {
                    // A differing reading is appended, so the history keeps growing until three
                    // equal readings follow one another before a fourth arrives.
                    mydata.oncekiSonuclar.Add(tut);


                    return false;
                }
            }
            else
            {
                mydata.oncekiSonuclar.Add(tut);
            }
            return false;
        }





    }
}
