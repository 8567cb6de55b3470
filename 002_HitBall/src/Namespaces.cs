// Namespaces that only unused using lines name.
namespace SimpleJSON { }
namespace RS { }
namespace FOR.Utils { }
namespace FOR.Base { }
namespace HitBall.Msg { }
