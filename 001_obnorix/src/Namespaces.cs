// Namespaces that using lines name and that hold none of the project's types.
namespace obnorix.core.game { }
namespace obnorix.common { }
namespace obnorix.xservice { }
namespace obnorix.utils { }
namespace obnorix.tutorial { }
namespace obnorix.network { }
namespace obnorix.constants { }
namespace obnorix.exceptions { }
namespace ABCCommon.vo { }
namespace SerializedData { }
