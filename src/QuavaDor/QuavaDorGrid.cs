/*
 * Draws a sky grid of right-ascension meridians and declination parallels over the screen for a
 * given time, observer location and view direction. Initialize reads the viewport size and derives
 * the screen centre and projection scale, and LoadContent creates the line renderer and font.
 * DrawGrid stores the time, place and view direction and precomputes the view vector, the rotation
 * matrix and a sidereal angle. Update intersects each meridian and parallel plane with a plane
 * cutting the view cone on the unit sphere, splits the visible arcs into short projected screen
 * segments and stores them, with hour labels, in lists. Draw only renders those lists, so it shows
 * whatever the last Update computed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using AlnoVio; //GermanTime;
namespace QuavaDor
{
    /// <summary>
    /// Holds the view state written by DrawGrid and read by Update, plus the segment and label
    /// lists that Update fills and Draw consumes.
    /// </summary>
    class QuavaDorGrid
    {
        // SpriteBatch class to draw polygons
        public SpriteBatch spriteBatch { get; set; }
        // Ссылка на менеджер контент
        public ContentManager content { get; set; }
        // Фокус
        public Vector2 Destination { get; set; }
        /// <summary>
        /// Viewport width and height in pixels, set in Initialize; the arc routines use them as the
        /// bounds when deciding whether to keep a segment.
        /// </summary>
        double Xmax = 0, Ymax=0;
        /// <summary>
        /// Screen centre in pixels; the projection routines add it so the view direction lands in
        /// the middle of the screen.
        /// </summary>
        float Xcenter = 0, Ycenter=0;
        /// <summary>
        /// Half the screen diagonal. For an 800x480 viewport the centre is (400, 240) and Radius =
        /// sqrt(400² + 240²) ≈ 466.5.
        /// </summary>
        double Radius = 0;
        /// <summary>
        /// Projection scale in pixels per unit of tangent-plane coordinate, Radius /
        /// tan(ViewAngle); with Radius 466.5 and a 15° view angle, F ≈ 1741.
        /// </summary>
        double F = 0;
        // Азм.
        double Azimuth0 = 0;
        // Высота
        double Height0 = 0;
        /// <summary>
        /// Half-angle of the view cone in radians; it sets F, sizes the view plane and bounds the
        /// angle test in CalcParallel.
        /// </summary>
        float ViewAngle = 0f;
        /// <summary>
        /// Dec0 and RA0 hold the polar angles of e0 as read back in DrawGrid.
        /// </summary>
        double Dec0 = 0;
        double RA0 = 0;
        bool AllowDraw = false;
        /// <summary>
        /// Direction of the view centre in the equatorial frame; both the view plane and the
        /// angular visibility tests in CalcParallel are built from it.
        /// </summary>
        Vec3D e0;
        /// <summary>
        /// Created in LoadContent; Draw needs both the renderer and the font, so LoadContent must
        /// run first.
        /// </summary>
        LineRenderer lineRenderer = null;
        /// <summary>
        /// Rebuilt on every Update from ViewAngle and e0; CalcMeridian and CalcParallel intersect
        /// against it.
        /// </summary>
        PlaneEquation planeOfView = null;
        SpriteFont SpriteFont = null;
        // Ночной режим
        public bool NightMode { get; set; }
        /// <summary>
        /// Scratch position reused for each label in DrawLabelXAxe.
        /// </summary>
        Vector2 textPosition;
        /// <summary>
        /// Screen segments for meridians and for parallels, and X-axis labels; Update clears and
        /// refills all three.
        /// </summary>
        IList<DrawableLines> DrawableLinesMeridiansList = new List<DrawableLines>();
        IList<DrawableLines> DrawableLinesParallelList = new List<DrawableLines>();
        IList<DrawableStrings> DrawableStringsAxeXList = new List<DrawableStrings>();
        //для включение-выключение сетки
        public bool ShowGrid { get; set; }
        /// <summary>
        /// Static, so the flag is shared by every instance and toggled by each DrawGrid call on any
        /// of them.
        /// </summary>
        public static Switcher sw = new Switcher();

        // Время от 1 января 2012 года, Гринвичу в 0.00 это 0
        double T = 0;
        /// <summary>
        /// Observer latitude and longitude in radians as passed to DrawGrid.
        /// </summary>
        double Latitude = 0;
        double Longitude = 0;
        // Для расчетов координат карты
        public double CosHeight0;
        public double SinHeight0;
        /// <summary>
        /// Rotation about Y by (π/2 − Latitude), applied in the phone projection to turn
        /// hour-angle/declination vectors into the horizon frame.
        /// </summary>
        public Mat3D mat;
        // GMST время срезанное по границе суток.
        double T_GMST = 0;
        public static DebugValueGrid dbgg = new DebugValueGrid();

        /// <summary>
        /// Constructor
        /// </summary>
        public QuavaDorGrid()
        {
            // Because sw is static, constructing another instance resets the shared switch to
            // true.
            sw.Switch = true;
            // By default the grid is visible and drawn in day colours.
            NightMode = false;
            ShowGrid = true;
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        public void Initialize()
        {
           // Избавляемся от разрисовывания
            AllowDraw = false;
            // Параметры окна.
            Xmax = SharedGraphicsDeviceManager.Current.GraphicsDevice.Viewport.Width;
            // Reads the current viewport, so Initialize needs the graphics device to exist
            // already.
            Ymax = SharedGraphicsDeviceManager.Current.GraphicsDevice.Viewport.Height;
            // Центр экрана
            Xcenter = (float)(Xmax / 2);
            Ycenter = (float)(Ymax / 2);
            // Radius is tied to the diagonal, so the view angle spans from the centre to a screen
            // corner.
            Radius = Math.Sqrt(Xcenter * Xcenter + Ycenter * Ycenter);
            // Точка, куда указывает взгляд
            Dec0 = 0;
            RA0 = 0;
            // Starting view direction at polar (0, 0); DrawGrid replaces it before any real
            // Update.
            e0 = new Vec3D(new Polar(0, 0));
            // начальный угол зрения.
            ViewAngle = (float)(15.0 * Math.PI / 180.0); 
            // пусть Focus будет определяться по R и ViewAngle;
            F = Math.Abs(Radius / Math.Tan(ViewAngle));

        }

        /// <summary>
        /// Подготавливается все для отрисовки. Но отрисовка будет потом
        /// </summary>
        /// <param name="T"> 0.0 - 1 января 2012 года. Greenwitch 0.00 </param>
        /// <param name="Latitude"> градусы, в радианах</param>
        /// <param name="Longitude">градусы, в радианах</param>
        /// <param name="Azimuth0">градусы, в радианах</param>
        /// <param name="Height0">градусы, в радианах</param>
        /// <param name="ViewAngle">градусы, в радианах</param>

        public void DrawGrid(double T, double Latitude, double Longitude,
            double Azimuth0, double Height0, double ViewAngle)
        {
            // Время T.
            this.T = T; // 
            // Stores the view parameters in fields because Update and the arc routines read them
            // later rather than taking arguments.
            this.Latitude = Latitude;  // широта местности в радианах
            this.Longitude = Longitude; // долгота местности в радианах
            this.ViewAngle = (float)ViewAngle; // в радианах.
            this.Azimuth0 = Azimuth0; // азимут на который указывает взгляд
            this.Height0 = Height0; // высота на которую указывает взгляд
            // Расчет фокуса для перевода картинки
            F = Math.Abs(Radius / Math.Tan(ViewAngle));


            // Converts the view centre from azimuth/height at time T and this location into RA and
            // Dec, so the grid is built in the equatorial frame.
            double RA, Dec;
            AlnoVio.Time.GetRAandDecFromHor(T, Latitude, Longitude, Azimuth0, Height0, out RA, out Dec);

            // Adds 1e-5 rad to the declination; at F ≈ 1741 that moves the centre by about 0.017
            // px, far below one pixel.
            e0 = new Vec3D(new Polar(RA, Dec + 0.00001f));
            // RA0 and Dec0 are read from e0 after construction, so they include the small
            // declination shift.
            RA0 = e0.GetElement(pol_index.phi);
            Dec0 = e0.GetElement(pol_index.theta);
            // Cached for the many ConvertFromPolarIntoPhone calls made during Update.
            CosHeight0 = Math.Cos(Height0);
            SinHeight0 = Math.Sin(Height0);
            // Матрица пересчета
            mat = Mat3D.R_y(Math.PI / 2 - Latitude);
            // Рассчитываем T_GMST.
            double c;
            {
                // c is in seconds and is divided by 86400, so T is measured in days: 66 s adds
                // about 0.000764 day before the sidereal time is taken.
                c = 66;
                // Выделяем GMST и переходим к this
                T_GMST = GALSARELTime.GMST(T + c / 86400);
            }
            // Flips the shared flag on each call. All fields are already assigned above, so both
            // branches leave the same view state behind.
            if (sw.Switch)
            {
                sw.Switch = false;
                return;
                
            }
            else
                sw.Switch = true;

        }

        /// <summary>
        /// Загружаем шрифт
        /// </summary>
        public void LoadContent()
        {
            // Needs the graphics device; content must be assigned before this call for the font
            // load to work.
            lineRenderer = new LineRenderer(SharedGraphicsDeviceManager.Current.GraphicsDevice);
           
            // Loads the font asset named SpriteFont1 that DrawLabelXAxe measures and draws with.
            SpriteFont = content.Load<SpriteFont>("SpriteFont1");
        }

        /// <summary>
        /// Vector cheching
        /// </summary>
        public void Update()
        {
            // Уравнение плоскости картинки
            planeOfView = GeneratePointOfViewPlane(ViewAngle, 1.0f, e0);
            // Удаляем все. По сути надо удалять тока ненужное
            DrawableStringsAxeXList.Clear();
            // Meridians are computed before parallels, and the label list was cleared just above,
            // because meridian arcs append the hour labels as they go.
            CalcAllMeridiansWithInVisiabilityView();
            CalcAllParallelsWithInVisiabilityView();

            return;

        }

        /// <summary>
        /// Renders only what the last Update stored; it needs LoadContent to have run and
        /// spriteBatch to be set.
        /// </summary>
        public void Draw()
        {
            // With ShowGrid off nothing is drawn, but Update still recomputes the lists.
            if (ShowGrid)
            {
                // Lines go first and labels last, so the text sits on top of the grid.
                DrawMeridians();
                DrawParallels();
                DrawLabelXAxe();
            }
        }


        /// <summary>
        /// 
        /// Преобразует из хранящихся в программе координат в координаты на карте программы.
        ///  Из горизонтальных в эталонные внутренние для программы.
        /// 
        /// </summary>
        public static void ConvertFromPolarIntoInternal(Vector2 startPolar, Vector2 endPolar,
            out Vector2 startInternal, out Vector2 endInternal,
            double Azimuth0, double Height0, double Latitude, double Longitude, double T, double F)
        {
            // Outputs start as zero vectors and are then overwritten with projected coordinates.
            startInternal = new Vector2();
            endInternal = new Vector2();
            // Вычисляем вспомогательные координаты 
            double StartX, StartY, StartAz, StartH, EndAz, EndH, EndX, EndY;
            // Полярные координаты координаты в координаты горизонтальные
            AlnoVio.Time.GetHandAzFromEqu(T, Latitude, Longitude, startPolar.X, startPolar.Y, out StartAz, out StartH);
            // The end point takes the same route: equatorial to horizontal through the library,
            // then to standard coordinates around the view centre.
            AlnoVio.Time.GetHandAzFromEqu(T, Latitude, Longitude, endPolar.X, endPolar.Y, out EndAz, out EndH);
            // Переводим в карту
            AlnoVio.Spheric.EquStd(Azimuth0, Height0, StartAz, StartH, out StartX, out StartY);
            // Scaled by F and negated on both axes. No screen-centre offset is added, so these
            // coordinates are relative to the centre and InternalIntoPhone is what shifts them
            // onto the screen.
            startInternal.X = -(float)(StartX * F);
            startInternal.Y = -(float)(StartY * F);
            // Переводим в карту
            AlnoVio.Spheric.EquStd(Azimuth0, Height0, EndAz, EndH, out EndX, out EndY);
            endInternal.X = -(float)(EndX * F);
            endInternal.Y = -(float)(EndY * F);
        }

        /// <summary>
        /// 
        /// Преобразует из хранящихся в программе координат в координаты на карте. 
        /// Веррсия используемая для конечного оборудования (смартфона)
        /// 
        /// </summary>
        public static void ConvertFromPolarIntoPhone(Vector2 startPolar, Vector2 endPolar,
            out Vector2 startInternal, out Vector2 endInternal,
            double Azimuth0, double Height0, double Latitude, double Longitude, double T_GMST, double F,
            float Xcenter, float Ycenter, double CosHeight0, double SinHeight0,
            Mat3D mat)
        {
            // Возвращаемые координаты
            startInternal = new Vector2();
            // Both outputs are filled below; the start and end points run through identical,
            // independent computations.
            endInternal = new Vector2();
            // Вычисляем вспомогательные координаты 
            double StartX, StartY, EndX, EndY;
            // Углы часовой пояс а
            double StartTheta, StartFi, EndTheta, EndFi;
            // StartPolar.X - долгота, StartPolar.Y - широта
            double StartPhi = T_GMST + Longitude - startPolar.X;
            // Each phi is T_GMST + Longitude − RA, the local sidereal angle minus right ascension
            // (an hour angle); this relies on T_GMST being in radians like Longitude.
            double EndPhi = T_GMST + Longitude - endPolar.X;
            //  Расчет координат углов m_StartTheta m_StartFi
            //  Если метод координат меняется. следует переделать эти строки    
            Vec3D OneDimStartVector = new Vec3D(new Polar(StartPhi, startPolar.Y));
            // Rotating by mat moves the point into the horizon frame, so phi and theta read back
            // below act as azimuth and altitude.
            Vec3D TwoDimStartVector = mat * OneDimStartVector;
            StartFi = TwoDimStartVector.GetElement(pol_index.phi);
            StartTheta = TwoDimStartVector.GetElement(pol_index.theta);
            // Shifts the azimuth origin by half a turn and wraps negatives: phi 0.5 becomes 0.5 −
            // π = −2.64, then +2π = 3.64.
            StartFi = StartFi - Math.PI;
            if (StartFi < 0)
            {
                StartFi += Math.PI * 2;
            }
            // В таком порядке мы рассчитываем синусы и косинусы
            double cStartTheta = Math.Cos(StartTheta), sStartTheta = Math.Sin(StartTheta);
            double cStartFiMinusAzimuth0 = Math.Cos(StartFi - Azimuth0), sStartFiMinusAzimuth0 = Math.Sin(StartFi - Azimuth0);
            // Den·F is the cosine of the angle between the point and the view centre (a gnomonic
            // projection). For θ = Height0 and φ = Azimuth0, Den·F = 1 and X = Y = 0, so the
            // centre maps to the screen centre. A point 90° away gives Den = 0 and non-finite
            // coordinates, and a point behind the viewer gives Den < 0, which mirrors it through
            // the centre.
            double Den1 = (CosHeight0 * cStartTheta * cStartFiMinusAzimuth0 + SinHeight0 * sStartTheta) / F;
            StartX = cStartTheta * sStartFiMinusAzimuth0 / Den1;
            StartY = (SinHeight0 * cStartTheta * cStartFiMinusAzimuth0 - CosHeight0 * sStartTheta) / Den1;
            // Смещаем для unifi
            
            startInternal.X = (float)StartX + Xcenter;
            startInternal.Y = (float)StartY + Ycenter;
            // Слишком много кода получается, если переписывать все что написано на Паскале
            //  Так что переделал. 01 13 12.
            Vec3D OneDimEndVector = new Vec3D(new Polar(EndPhi, endPolar.Y));
            Vec3D TwoDimEndVector = mat * OneDimEndVector;
            EndFi = TwoDimEndVector.GetElement(pol_index.phi);
            EndTheta = TwoDimEndVector.GetElement(pol_index.theta);
            EndFi = EndFi - Math.PI;
            if (EndFi < 0)
            {
                EndFi += Math.PI * 2;
            }
            // В таком порядке мы рассчитываем синусы и косинусы
            double cEndTheta = Math.Cos(EndTheta), sEndTheta = Math.Sin(EndTheta);
            double cEndFiMinusAzimuth0 = Math.Cos(EndFi - Azimuth0), sEndFiMinusAzimuth0 = Math.Sin(EndFi - Azimuth0);
            double Den2 = (CosHeight0 * cEndTheta * cEndFiMinusAzimuth0 + SinHeight0 * sEndTheta) / F;
            EndX = cEndTheta * sEndFiMinusAzimuth0 / Den2;
            EndY = (SinHeight0 * cEndTheta * cEndFiMinusAzimuth0 - CosHeight0 * sEndTheta) / Den2;
            // Смещаем для unifi
        
            endInternal.X = (float)EndX + Xcenter;
            endInternal.Y = (float)EndY + Ycenter;

        }

        

        /// <summary>
        /// 
        /// Преобразует из хранящихся в программе координат в координаты на карте. 
        /// 
        /// </summary>
        /// <param name="startPolar">полярные координаты координат</param>
        /// <param name="startInternal">внутренние координаты programы</param>
        public static void ConvertFromPolarIntoInternal(Vector2 startPolar,
            out Vector2 startInternal,
            double Azimuth0, double Height0, double Latitude, double Longitude, double T, double F)
        {
            startInternal = new Vector2();
            
            // Вычисляем вспомогательные координаты 
            double StartX, StartY, StartAz, StartH;
            AlnoVio.Time.GetHandAzFromEqu(T, Latitude, Longitude, startPolar.X, startPolar.Y, out StartAz, out StartH);
            AlnoVio.Spheric.EquStd(Azimuth0, Height0, StartAz, StartH, out StartX, out StartY);
            startInternal.X = -(float)(StartX * F);
            startInternal.Y = -(float)(StartY * F);
        }


        /// <summary>
        /// 
        /// Преобразует из хранящихся в программе координат в координаты на карте. 
        /// 
        /// </summary>
        /// <param name="startPolar">полярные координаты координат</param>
        /// <param name="startInternal">внутренние координаты programы</param>
        public static Vector2 ConvertFromPolarIntoPhone(Vector2 startPolar,
            out Vector2 startInternal,
            double Azimuth0, double Height0, double Latitude, double Longitude, double T_GMST, double F,
            float Xcenter, float Ycenter, double CosHeight0, double SinHeight0,
            Mat3D mat)
        {
            // Single-point form of the phone projection. Besides the screen position in the out
            // parameter, it returns the wrapped azimuth-like and altitude-like angles as (StartFi,
            // StartTheta).
            startInternal = new Vector2();
            // Углы часовой пояс а
            double StartTheta, StartFi;
            // Вычисляем вспомогательные координаты 
            double StartX, StartY;
            // Same hour-angle construction as in the two-point overload.
            double StartPhi = T_GMST + Longitude - startPolar.X;

            //  Расчет координат углов m_StartTheta m_StartFi
            //  Если метод координат меняется. следует переделать эти строки    
            Vec3D OneDimStartVector = new Vec3D(new Polar(StartPhi, startPolar.Y));
            Vec3D TwoDimStartVector = mat * OneDimStartVector;
            StartFi = TwoDimStartVector.GetElement(pol_index.phi);
            StartTheta = TwoDimStartVector.GetElement(pol_index.theta);
            // Same half-turn shift and wrap into positive angles as above.
            StartFi = StartFi - Math.PI;
            if (StartFi < 0)
            {
                StartFi += Math.PI * 2;
            }
            {
                // В таком порядке мы рассчитываем синусы и косинусы
                double cStartTheta = Math.Cos(StartTheta), sStartTheta = Math.Sin(StartTheta);
                double cStartFiMinusAzimuth0 = Math.Cos(StartFi - Azimuth0), sStartFiMinusAzimuth0 = Math.Sin(StartFi - Azimuth0);
                // Same gnomonic denominator; the view centre again lands on (Xcenter, Ycenter).
                double Den1 = (CosHeight0 * cStartTheta * cStartFiMinusAzimuth0 + SinHeight0 * sStartTheta) / F;
                StartX = cStartTheta * sStartFiMinusAzimuth0 / Den1;
                StartY = (SinHeight0 * cStartTheta * cStartFiMinusAzimuth0 - CosHeight0 * sStartTheta) / Den1;
                // Смещаем для unifi
                
                startInternal.X = (float)StartX + Xcenter;
                startInternal.Y = (float)StartY + Ycenter;
            }
            // Тест
            return new Vector2((float)StartFi, (float)StartTheta);

        }

        /// <summary>
        /// Переводит координаты заданные внутри гуишки в координаты плафона
        /// </summary>
        public Vector2  InternalIntoPhone(Vector2 invalue)
        {
            // Adds the screen centre, turning centre-relative coordinates from
            // ConvertFromPolarIntoInternal into screen pixels.
            return new Vector2() { X = invalue.X + Xcenter, Y = invalue.Y + Ycenter };
        }

        /// <summary>
        /// 
        /// Находит пересечения двух плоскостей и сферы. Если R==1 - плоскости проходять через центр сферы.
        /// 
        /// </summary>
        /// <param name="IfParallel">Полоскости паралллельны</param>
        public static IntersectionPoints FindIntersection(PlaneEquation Plane1, PlaneEquation Plane2, float R, bool IfParallel)
        {
            // Функция возвращает пару координат азимута (В рад) и геоцентрической недоты (В рад)
            // Для обоих векторов.
            IntersectionPoints intp = new IntersectionPoints();

            //Расчет пересечения двух плоскостей и сферы в геоцентрических координатх
            float a1 = Plane1.a;
            // Each plane is a·x + b·y + c·z + d = 0; the sphere is x² + y² + z² = R², centred at
            // the origin.
            float b1 = Plane1.b;
            float c1 = Plane1.c;
            float d1 = Plane1.d;
            float a2 = Plane2.a;
            float b2 = Plane2.b;
            float c2 = Plane2.c;
            float d2 = Plane2.d;
            double A, B, C, X, Y, a2p = 0, a, b, discr;
            double XCoord1 = 0, XCoord2 = 0, YCoord1 = 0, YCoord2 = 0, ZCoord1 = 0, ZCoord2 = 0;


            // Формулы 
            // (11.12)-(11.15)
            A = d2 * b1 - d1 * b2;
            // B, C and Y are, up to sign, the components of the cross product of the two normals,
            // i.e. the direction of the line of intersection. Eliminating y gives z = (A + B·x)/C,
            // and eliminating z gives y = (X + Y·x)/C.
            B = a2 * b1 - a1 * b2;
            C = c1 * b2 - b1 * c2;
            X = d1 * c2 - d2 * c1;
            Y = a1 * c2 - a2 * c1;
            // (11.17)-(11.19)
            a2p = C * C + Y * Y + B * B;
            // (11.20)
            if (a2p == 0)
            {
                // a2p is the squared length of that cross product, so it is zero exactly when the
                // normals are parallel; no single line exists then.
                return new IntersectionPoints() { intersectionError = IntErr.INT_PLANESCOINSIDE };
            }

            // (11.22) (11.23)
            a = 2.0 * (X * Y + A * B) / a2p;
            // Substituting y and z into the sphere equation gives x² + a·x + b = 0; discr is its
            // discriminant and is used only in the C ≠ 0 branch.
            b = (X * X + A * A - R * R * C * C) / a2p;
            discr = a * a - 4.0 * b;

            // Смотрим, если полоскости паралелльны
            if (C == 0)
            {
                // C == 0 means the line has no x component, so x cannot serve as the parameter.
                if (IfParallel)
                {
                    // For a parallel plane c1·z + d1 = 0 (GetParallel's three points share z, so
                    // a1 = b1 = 0), C == 0 forces b2 = 0; z is then fixed, x follows from plane 2
                    // with y = 0, and y comes from the sphere.
                    ZCoord1 = -d1 / c1;
                    ZCoord2 = ZCoord1;
                    XCoord1 = (-d2 - c2 * ZCoord1) / a2;
                    XCoord2 = XCoord1;
                    YCoord1 = 0;
                    YCoord2 = 0;
                    double discr1 = R * R - XCoord1 * XCoord1 - ZCoord1 * ZCoord1;
                    // A negative value means the line misses the sphere, so there are no
                    // intersection points.
                    if (discr1 >= 0)
                    {
                        YCoord1 = Math.Sqrt(discr1);
                        YCoord2 = -YCoord1;
                        intp.intersectionError = IntErr.INT_OK;
                    }
                    else
                    {
                        intp.intersectionError = IntErr.INT_DISCRIMINANTNEGATIVE;
                        return intp;
                    }
                }
                else
                {
                    // Takes the line as x = 0, y = −d2/b2 and solves z from the sphere; b2 = 0
                    // here gives a non-finite y.
                    XCoord1 = XCoord2 = 0;
                    YCoord1 = YCoord2 = -d2 / b2;
                    double discr1 = R * R - XCoord1 * XCoord1 - YCoord1 * YCoord1;
                    if (discr1 >= 0)
                    {
                        ZCoord1 = Math.Sqrt(discr1);
                        ZCoord2 = -ZCoord1;
                        intp.intersectionError = IntErr.INT_OK;
                    }
                    else
                    {
                        intp.intersectionError = IntErr.INT_DISCRIMINANTNEGATIVE;
                        return intp;
                    }

                }
            }
            else
            {
                if (discr < 0)
                {
                    intp.intersectionError = IntErr.INT_DISCRIMINANTNEGATIVE;
                    return intp;
                }
                // The two roots of the quadratic give the two points; z and y then follow from the
                // elimination formulas.
                XCoord1 = 0.5 * (-a + Math.Sqrt(discr));
                ZCoord1 = A / C + XCoord1 * (B / C);
                YCoord1 = X / C + XCoord1 * (Y / C);

                XCoord2 = 0.5 * (-a - Math.Sqrt(discr));
                ZCoord2 = A / C + XCoord2 * (B / C);
                YCoord2 = X / C + XCoord2 * (Y / C);
            }


            // Both points are turned into polar angles: phi as RA and theta as Dec, narrowed to
            // float.
            Vec3D v1 = new Vec3D(XCoord1, YCoord1, ZCoord1);
            Vec3D v2 = new Vec3D(XCoord2, YCoord2, ZCoord2);

            intp.RA1 = (float)v1.GetElement(pol_index.phi);
            intp.Dec1 = (float)v1.GetElement(pol_index.theta);

            intp.RA2 = (float)v2.GetElement(pol_index.phi);
            intp.Dec2 = (float)v2.GetElement(pol_index.theta);

            intp.intersectionError = IntErr.INT_OK;
            return intp;
        }
        /// <summary>
        /// 
        /// Формирует уравнение плоскости для перспктивы. Горизонтальн. система координат.
        /// 
        /// </summary>
        public static PlaneEquation GeneratePointOfViewPlane(float alfaView, float R, Vec3D e0)
        {
            // *2 - т.к. 2ой кусок посчитается одинаковым в обоих углах. Мы отнимаем много
            // Эта плоскость может трактоваться и как фокусное расстояние при перспективной проекции
            float A1;
            // Builds a plane perpendicular to e0 whose circle on the sphere lies alfaView away
            // from e0 when e0 has length 1.
            PlaneEquation peq = new PlaneEquation();
            // A separate vector is built from e0's components, so scaling it below leaves e0
            // itself unchanged.
            Vec3D PlaneCenter = new Vec3D(e0.GetElement(index.x), e0.GetElement(index.y), e0.GetElement(index.z));
            // The expression under the root equals R²(1 − cos α)², so A1 = R·cos α. For α = 15°
            // and R = 1 it gives 1 − 0.034074 = 0.965926 = cos 15°.
            A1 = R - (float)Math.Sqrt(R * R * (2 * (1 - Math.Cos(alfaView)) -
                0.5 * (1 - Math.Cos(2.0f * alfaView))));
            PlaneCenter *= A1;
            double a, b, c;
            a = PlaneCenter.GetElement(index.x);
            b = PlaneCenter.GetElement(index.y);
            c = PlaneCenter.GetElement(index.z);
            peq.a = (float)a;
            peq.b = (float)b;
            peq.c = (float)c;
            // With n = PlaneCenter, the equation n·x − |n|² = 0 describes the plane through
            // PlaneCenter and perpendicular to it.
            peq.d = (float)(-(a * a + b * b + c * c));
            return peq;
        }
        /// <summary>
        /// 
        /// Формирует общее уравнение плоскости по трем точкам (p1,p2,p3)
        /// 
        /// </summary>
        public static PlaneEquation GenerateGeneralPlaneEquation(Vec3D p1, Vec3D p2, Vec3D p3)
        {
            // The normal (a, b, c) is the expanded cross product (p2 − p1) × (p3 − p1), and d =
            // −p1·(p2 × p3). Collinear points give a zero normal. The work is done in float.
            PlaneEquation pe = new PlaneEquation();
            float x1 = (float)p1.GetElement(index.x);
            float y1 = (float)p1.GetElement(index.y);
            float z1 = (float)p1.GetElement(index.z);
            float x2 = (float)p2.GetElement(index.x);
            float y2 = (float)p2.GetElement(index.y);
            float z2 = (float)p2.GetElement(index.z);
            float x3 = (float)p3.GetElement(index.x);
            float y3 = (float)p3.GetElement(index.y);
            float z3 = (float)p3.GetElement(index.z);
            pe.a = y1 * (z2 - z3) + y2 * (z3 - z1) + y3 * (z1 - z2);
            pe.b = z1 * (x2 - x3) + z2 * (x3 - x1) + z3 * (x1 - x2);
            pe.c = x1 * (y2 - y3) + x2 * (y3 - y1) + x3 * (y1 - y2);
            pe.d = -(x1 * (y2 * z3 - y3 * z2) + x2 * (y3 * z1 - y1 * z3) + x3 * (y1 * z2 - y2 * z1));
            return pe;
        }

        private PlaneEquation GetMeridian(float RA)
        {
            // The plane through the origin, the equator point at RA and the pole holds the great
            // circle for this RA and for RA + π; d is 0.
            Vec3D p1 = new Vec3D(0, 0, 0);
            Vec3D p2 = new Vec3D(new Polar(RA, 0));
            Vec3D p3 = new Vec3D(new Polar(RA, Math.PI / 2));
            return GenerateGeneralPlaneEquation(p1, p2, p3);
        }

        private PlaneEquation GetParallel(float Dec)
        {
            // The three points share a declination, and hence a z value, so the plane is z = const
            // with its normal along z, as FindIntersection's parallel branch expects.
            Vec3D p1 = new Vec3D(new Polar(0, Dec));
            Vec3D p2 = new Vec3D(new Polar(Math.PI / 6, Dec));
            Vec3D p3 = new Vec3D(new Polar(Math.PI * 2 / 3, Dec));
            return GenerateGeneralPlaneEquation(p1, p2, p3);
        }

        /// <summary>
        /// Returns −1 when nothing is added and 1 otherwise; the callers ignore the value.
        /// </summary>
        private int CalcMeridian(float RA)
        {
            // Линия образуется плоскостью меридиана и плоскостью просмотра. Плоскость проходит через центр

            PlaneEquation peq = GetMeridian(RA);
            // R = 1 matches the unit sphere the view plane was sized for; false selects the
            // non-parallel C == 0 branch.
            IntersectionPoints intp = FindIntersection(peq, this.planeOfView, 1.0f, false);
            if (intp.intersectionError != IntErr.INT_OK)
                return -1;

            // The tolerance is 2π/200 ≈ 0.0314 rad (1.8°). If both points share an RA that differs
            // from this meridian's RA, they lie on the RA + π half, so nothing is drawn.
            if (Math.Abs(intp.RA1 - intp.RA2) < (2 * Math.PI / 200) && Math.Abs(intp.RA1 - RA) > (2 * Math.PI / 200))
                return -1;

            // Both points lie on this meridian's half, so the arc between their declinations is
            // drawn, with the lower one first.
            if (Math.Abs(intp.RA1 - intp.RA2) < (2 * Math.PI / 200))
            {
                float start_Dec = Math.Min(intp.Dec1, intp.Dec2);
                float end_Dec = Math.Max(intp.Dec1, intp.Dec2);
                CalcArcOfMeridian(RA, start_Dec, end_Dec);
            }
            else
            {
                // The points lie on opposite halves, so the arc runs to a pole. For Dec1 = −0.3
                // and Dec2 = 0.9, sign = −0.3 and adjust = −π/2, giving an arc from −1.5708 to
                // −0.3. The sign always comes from Dec1.
                float sign = Math.Min(Math.Abs(intp.Dec1), Math.Abs(intp.Dec2)) * Math.Sign(intp.Dec1);
                float adjust = (float)(Math.PI * 0.5f * Math.Sign(sign));
                float lower1, upper1;
                lower1 = Math.Min(sign, adjust);
                upper1 = Math.Max(sign, adjust);
                CalcArcOfMeridian(RA, lower1, upper1);
            }
            return 1;
        }

        private int CalcParallel(float Dec)
        {
            // Линия образуется плоскостью параллели и плоскостью просмотра.

            float start_RA = 0, end_RA = 0;
            PlaneEquation peq = GetParallel(Dec);
            // true selects the branch that treats the first plane as z = const.
            IntersectionPoints intp = FindIntersection(peq, this.planeOfView, 1.0f, true);

            if (intp.intersectionError != IntErr.INT_OK)
            {
                // Определим принадлежит ли данная параллель фронтальной полусфере?
                Vec3D parallelPoint = new Vec3D(new Polar(0, Dec));
                parallelPoint /= Vec3D.Norm(parallelPoint);
                if (Math.Acos(Vec3D.Dot(e0, parallelPoint)) <= ViewAngle)
                {
                    start_RA = 0.0f;
                    end_RA = (float)Math.PI * 2.0f;
                    CalcArcOfParralel(Dec, start_RA, end_RA);
                }
                else
                    return -1;
            }
            else
            {
                // The midpoint RA tests which of the two arcs between the crossings lies inside
                // the view.
                Vec3D middlePoint = new Vec3D(new Polar((intp.RA1 + intp.RA2) / 2, Dec));
                middlePoint /= Vec3D.Norm(middlePoint);
                if (Math.Acos(Vec3D.Dot(e0, middlePoint)) <= ViewAngle)
                {
                    // RA1 and RA2 are not sorted, so stepAngle can be negative and the segments
                    // then run backwards over the same arc.
                    start_RA = intp.RA1;
                    end_RA = intp.RA2;
                    CalcArcOfParralel(Dec, start_RA, end_RA);
                }
                else
                {
                    // The visible arc wraps past RA 0. For RA1 = 0.3 and RA2 = 6.0 (midpoint 3.15
                    // outside the view) it draws 0 to 0.3 and 6.0 to 2π.
                    float upper_RA = Math.Max(intp.RA1, intp.RA2);
                    float lower_RA = Math.Min(intp.RA1, intp.RA2);

                    CalcArcOfParralel(Dec, 0, lower_RA);
                    CalcArcOfParralel(Dec, upper_RA, (float)Math.PI * 2.0f);
                }
            }
            return 1;
        }


        private void CalcAllMeridiansWithInVisiabilityView()
        {
            // пройдем по всем меридианам, рассчитает для них линии
            DrawableLinesMeridiansList.Clear();
            // The step must be positive or the loop never ends. The value from Ddd is multiplied
            // by 15° and converted to radians, so a value of 6 gives π/2.
            for (int Hour = 0; Hour <= 23; Hour += ClassMainAttributes.ATTR_MERIDIANS_STEP)
            {
                float RA = (float)(15.0 * GALSARELMath.Ddd(Hour, 0, 0) * (Math.PI / 180.0));
                CalcMeridian(RA);
            }

        }

        private void CalcAllParallelsWithInVisiabilityView()
        {
            // т.к. можно по всем прейти точно. С красотой не пишем. Главное, что бы работало
            DrawableLinesParallelList.Clear();
            // Runs from −90 to 90 inclusive, so both pole declinations are tried; the step must be
            // positive.
            for (int Deg = -90; Deg <= 90; Deg += ClassMainAttributes.ATTR_PARALLELS_STEP)
            {
                float Dec = (float)(GALSARELMath.Ddd(Deg, 0, 0) * (Math.PI / 180.0));
                CalcParallel(Dec);
            }
            return;

        }

        private void CalcArcOfMeridian(float RA, float StartDec, float EndDec)
        {
            // Куски пути (туды-сюды, туды-сюды хД)(sorry думал, что классно получится)
            int LineStep = ClassMainAttributes.ATTR_MERIDIAN_NUMBER_OF_LINES;
            float stepAngle;
            // Splits the declination range into LineStep equal segments. With LineStep 0 the loop
            // does not run.
            stepAngle = ((EndDec - StartDec) / LineStep);
            for (int i = 0; i < LineStep; i++)
            {
                float DecInternal = i * stepAngle + StartDec;
                Vector2 startVector = new Vector2(RA, DecInternal);
                Vector2 endVector = new Vector2(RA, DecInternal + stepAngle);
                Vector2 startScreenVector, endScreenVector;
                ConvertFromPolarIntoPhone(startVector, endVector,
                    out startScreenVector, out endScreenVector,
                    Azimuth0, Height0, Latitude, Longitude, T_GMST, F,
                    Xcenter, Ycenter, CosHeight0, SinHeight0,
                    mat);
                // The test ORs the X range and the Y range separately, so a segment is kept when
                // any single coordinate of either end lies within the screen bounds.
                if ((startScreenVector.X >= 0 && startScreenVector.X <= Xmax) || (startScreenVector.Y >= 0 && startScreenVector.Y <= Ymax)
                    || (endScreenVector.X >= 0 && endScreenVector.X <= Xmax) || (endScreenVector.Y >= 0 && endScreenVector.Y <= Ymax))
                {
                    DrawableLines line = new DrawableLines();
                    line.start = startScreenVector;
                    line.end = endScreenVector;
                    DrawableLinesMeridiansList.Add(line);

                    // Рассчитываем координаты надписей по оси Х
                    if (((startScreenVector.Y <= 0) && (endScreenVector.Y > 0)) || ((startScreenVector.Y > 0) && (endScreenVector.Y <= 0)))
                        CalcLineIntersectionWithXAxeEqualToZero(startScreenVector, endScreenVector, false, RA);
                }

            }
        }


        private void CalcArcOfParralel(float Dec, float StartRA, float EndRA)
        {
            // Куски пути (туды-сюды, туды-сюды хД)(sorry думал, что классно получится)
            int LineStep = ClassMainAttributes.ATTR_PARALLEL_NUMBER_OF_LINES;
            float stepAngle;
            // Same equal split as for meridians, over the RA range; parallels produce no labels.
            stepAngle = ((EndRA - StartRA) / LineStep);
            for (int i = 0; i < LineStep; i++)
            {
                float RAInternal = i * stepAngle + StartRA;
                Vector2 startVector = new Vector2(RAInternal, Dec);
                Vector2 endVector = new Vector2(RAInternal + stepAngle, Dec);
                Vector2 startScreenVector, endScreenVector;
                ConvertFromPolarIntoPhone(startVector, endVector,
                    out startScreenVector, out endScreenVector,
                    Azimuth0, Height0, Latitude, Longitude, T_GMST, F,
                    Xcenter, Ycenter, CosHeight0, SinHeight0,
                    mat);
                if ((startScreenVector.X >= 0 && startScreenVector.X <= Xmax) || (startScreenVector.Y >= 0 && startScreenVector.Y <= Ymax)
                    || (endScreenVector.X >= 0 && endScreenVector.X <= Xmax) || (endScreenVector.Y >= 0 && endScreenVector.Y <= Ymax))
                {
                    DrawableLines line = new DrawableLines();
                    line.start = startScreenVector;
                    line.end = endScreenVector;
                    
                    DrawableLinesParallelList.Add(line);

                }
            }
        }

        private void DrawParallels()
        {
            for (int i = 0; i < DrawableLinesParallelList.Count; i++)
            {
                Vector2 start = DrawableLinesParallelList[i].start;
                Vector2 end = DrawableLinesParallelList[i].end;
                // Night mode swaps the configured line colour for red; thickness is the same in
                // both modes.
                if (!NightMode)
                    lineRenderer.DrawLine(spriteBatch,
                        start, end
                        , ClassMainAttributes.ATTR_THICKNESS
                        , ClassMainAttributes.ATTR_COLORLINES
                        );
                else
                    lineRenderer.DrawLine(spriteBatch,
                        start, end
                        , ClassMainAttributes.ATTR_THICKNESS
                        , Color.Red
                        );
            }
        }

        private void DrawMeridians()
        {
            for (int i = 0; i < DrawableLinesMeridiansList.Count; i++)
            {
                Vector2 start = DrawableLinesMeridiansList[i].start;
                Vector2 end = DrawableLinesMeridiansList[i].end;
                // Same colour rule as for parallels.
                if (!NightMode)
                    lineRenderer.DrawLine(spriteBatch,
                        start, end
                        , ClassMainAttributes.ATTR_THICKNESS
                        , ClassMainAttributes.ATTR_COLORLINES
                        );
                else
                    lineRenderer.DrawLine(spriteBatch,
                        start, end
                        , ClassMainAttributes.ATTR_THICKNESS
                        , Color.Red
                        );
            }
        }

        private void CalcLineIntersectionWithXAxeEqualToZero(Vector2 start, Vector2 end, bool IsParallel, double Value)
        {
            // Свойства
            float x1 = start.X;
            float y1 = start.Y;
            float x2 = end.X;
            float y2 = end.Y;
            Vector2 coord;
            // Пересечения
            if (x1 - x2 == 0)
                coord = new Vector2(x1, 0);
            else
            {
                // Исходя из системы наших уравнений, что бы найти пересечение с осью X
                // Y=0
                // x=-b/a;
                float a, b;
                // The line is y = a·x + b, so it crosses Y = 0 at x = −b/a. The caller only passes
                // segments whose Y values straddle 0, so y1 ≠ y2 and a ≠ 0. For (100, −20) and
                // (140, 20): a = 1, b = −120, so x = 120.
                a = (y1 - y2) / (x1 - x2);
                b = (x1 * y2 - y1 * x2) / (x1 - x2);
                coord = new Vector2(-b / a, 0);
            }
            // draw value
            string str1 = "";
            if (IsParallel)
            {
                // Parallels are labelled in whole degrees; meridians convert radians to hours, so
                // π/2 gives "6h".
                str1 += (int)Math.Round(Value * (180 / Math.PI));
                str1 += "°";
            }
            else
            {
                str1 += (int)Math.Round(Value * (180 / Math.PI) / 15);
                str1 += "h";
            }
            DrawableStrings Element = new DrawableStrings();
            Element.coord = coord;
            Element.str = str1;
            DrawableStringsAxeXList.Add(Element);
        }

        private void DrawLabelXAxe()
        {
            for (int i = 0; i < DrawableStringsAxeXList.Count; i++)
            {
                string str = DrawableStringsAxeXList[i].str;
                // Each label is drawn with its top-left corner at the stored crossing point on Y =
                // 0, so it hangs just below the top edge.
                Vector2 txtw = SpriteFont.MeasureString(str);

                textPosition = DrawableStringsAxeXList[i].coord;
                // Labels follow the same day or night colour rule as the lines.
                if (!NightMode)
                {
                    spriteBatch.DrawString(SpriteFont, str,
                    textPosition, ClassMainAttributes.ATTR_COLORLINES);
                }
                else
                    spriteBatch.DrawString(SpriteFont, str, 
                        textPosition, Color.Red);
            }
        }
        
    }
}
