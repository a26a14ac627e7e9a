/*
 * Represents one pathfinding grid cell: a content code parsed from a map character, a step
 * distance that starts at 10000, and a flag marking the cell as part of the chosen path.
 */
namespace Calvolor
{
    class CompleteSquare
    {
        private SquareContent _contentCode;
        public SquareContent ContentCode
        {
            get { return _contentCode; }
            set { _contentCode = value; }
        }

        /// <summary>
        /// A start of 10000 serves as unreached, so any real step count found is smaller and
        /// replaces it.
        /// </summary>
        private int _distanceSteps = 10000; // any big number - it should never get there
        public int DistanceSteps
        {
            get { return _distanceSteps; }
            set { _distanceSteps = value; }
        }

        private bool _isPath;
        public bool IsPath
        {
            get { return _isPath; }
            set { _isPath = value; }
        }

        public CompleteSquare()
        {
        }

        public void FromChar(char charIn)
        {
            // 'W', 'H' and 'M' map to Wall, Hero and Monster; a space or any other character
            // becomes Empty.
            switch (charIn)
            {
                case 'W':
                    _contentCode = SquareContent.Wall;
                    break;
                case 'H':
                    _contentCode = SquareContent.Hero;
                    break;
                case 'M':
                    _contentCode = SquareContent.Monster;
                    break;
                case ' ':
                default:
                    _contentCode = SquareContent.Empty;
                    break;
            }
        }
    }
}
