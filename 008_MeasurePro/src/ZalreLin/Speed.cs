namespace ZalreLin
{
    public class Speed
    {
        public int LineAcc;
        public int LineDec;
        /// <summary>
        /// Acceleration
        /// </summary>
        public int MovAcc;
        /// <summary>
        /// Deceleration
        /// </summary>
        public int MovDcc;
        /// <summary>
        /// Acceleration distance
        /// </summary>
        public int MovAccD;
        /// <summary>
        /// Deceleration distance
        /// </summary>
        public int MovDccD;
        /// <summary>
        /// Speed while moving Linearly
        /// </summary>
        public int movL;
        /// <summary>
        /// Speed while moving using Joint
        /// </summary>
        public int movJ;
        /// <summary>
        /// Constructor,Maximum Speeds
        /// </summary>
        public Speed()
        {
            // LineAcc and LineDec are not set here and stay 0.
            movJ = 36000;
            movL = 17600;
            MovAcc = 200;
            MovDcc = 200;
            MovAccD = 200;
            MovDccD = 200;
        }
        /// <summary>
        /// Sets Acceleration
        /// </summary>
        /// <param name="acc">Percent Acceleration</param>
        public void SetAcc(double acc)
        {
            // Values outside (0, 1] count as 1, which adds nothing.
            if (acc > 1 || acc <= 0)
                acc = 1;
            // Adds to the current value, so calls accumulate, and a lower percentage gives a
            // larger value. acc = 0.5 raises MovAcc from 200 to 1200 and MovAccD from 200 to 450.
            MovAcc += (int)(2000 * (1 - acc));
            MovAccD += (int)(500 * (1 - acc));
        }
        /// <summary>
        /// Sets Deceleration
        /// </summary>
        /// <param name="dec">Percent Deceleration</param>
        public void SetDec(double dec)
        {
            if (dec > 1 || dec <= 0)
                dec = 1;
            // Works like SetAcc, on the deceleration fields.
            MovDcc += (int)(2000 * (1 - dec));
            MovDccD += (int)(500 * (1 - dec));
        }
        /// <summary>
        /// Sets Movement Speed
        /// </summary>
        /// <param name="spt">Percent Speed</param>
        public void SetSpt(double spt)
        {
            // Multiplies the current speeds, so calls compound: 0.5 twice takes movJ from 36000 to
            // 9000. spt has no range check.
            movJ = (int)(movJ * spt);
            movL = (int)(movL * spt);
        }
    }

}
