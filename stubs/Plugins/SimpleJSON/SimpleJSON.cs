// Stand-in for SimpleJSON: the `SimpleJSON` namespace three game files import (they use none of its types).
namespace SimpleJSON { }
