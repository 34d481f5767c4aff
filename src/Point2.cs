/*
 * A whole-number pair: a sector's place in the grid of sectors, or a sector's size.
 */
public struct Point2 {
	public int x;
	public int y;
	
	public Point2(int pX, int pY) {
		x = pX;
		y = pY;
	}
	
	public static Point2 operator +(Point2 a, Point2 b) {
		return new Point2(a.x + b.x, a.y + b.y);
	}
	
	public static Point2 operator -(Point2 a, Point2 b) {
		return new Point2(a.x - b.x, a.y - b.y);
	}
	
	public static bool operator ==(Point2 a, Point2 b) {
		return a.x == b.x && a.y == b.y;
	}
	
	public static bool operator !=(Point2 a, Point2 b) {
		return !(a == b);
	}
	
	public override bool Equals(object o) {
		return o is Point2 && this == (Point2)o;
	}
	
	public override int GetHashCode() {
		return x * 31 + y;
	}
}
