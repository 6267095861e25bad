/*
 * Energy bar of six sockets, plus crystal and scrap inventory counters. Sockets are the first six
 * children and fill front to back: currentActiveSockets of them are installed, the first
 * powerPotential hold crystals, and the first powerLevel of those are powered. The methods keep
 * powerLevel ≤ powerPotential ≤ currentActiveSockets ≤ 6. Install and uninstall methods return
 * false on failure. The Void wrappers report failures through FailText, and the FromInventory
 * methods spend one item and refund it if installing fails.
 */
using UnityEngine;
using TMPro;

public class SocketController : MonoBehaviour
{
    // Set here, not in Start, so pickups that arrive before Start are kept.
    private int InventoryCrystals = 0;
    private int InventoryScrap = 0;
    /// <summary>
    /// Number of powered crystals; AddPower and RemovePower move it one socket at a time.
    /// </summary>
    public int powerLevel;
    /// <summary>
    /// Number of installed crystals, which sit in the first powerPotential sockets.
    /// </summary>
    private int powerPotential;

    private int currentActiveSockets;
    private int maxSockets;

    private TextMeshProUGUI crystalText;
    private TextMeshProUGUI scrapText;
    /// <summary>
    /// Receives the fading messages queued when an action fails.
    /// </summary>
    private TextHandler failTextHandler;

    private Socket[] sockets;

    // Start is called before the first frame update
    void Start()
    {
        powerLevel = 0;
        powerPotential = 0;

        currentActiveSockets = 0;
        maxSockets = 6;
        // Fixed child order: sockets[i] and transform.GetChild(i) are the same socket, and the
        // code below uses both forms.
        sockets = new Socket[] {
                transform.GetChild(0).GetComponent<Socket>(),
                transform.GetChild(1).GetComponent<Socket>(),
                transform.GetChild(2).GetComponent<Socket>(),
                transform.GetChild(3).GetComponent<Socket>(),
                transform.GetChild(4).GetComponent<Socket>(),
                transform.GetChild(5).GetComponent<Socket>()};
    
        crystalText = Camera.main.transform.Find("UI").Find("CollectibleCrystals").Find("Counter").GetComponent<TextMeshProUGUI>();
        scrapText = Camera.main.transform.Find("UI").Find("CollectibleScrap").Find("Counter").GetComponent<TextMeshProUGUI>();
        failTextHandler = Camera.main.transform.Find("UI").Find("FailText").GetComponent<TextHandler>();
        
        // With currentActiveSockets at 0, this hides all six sockets. The next loop is bounded by
        // a powerPotential of 0, so it does nothing.
        for (int i = 0; i < maxSockets; i++) {
            if (i < currentActiveSockets) {
                transform.GetChild(i).gameObject.SetActive(true);
            } else {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < powerPotential; i++) {
            if (transform.GetChild(i).gameObject.activeSelf == true) {
                Socket socket = transform.GetChild(i).GetComponent<Socket>();
                socket.SetActive(true);
                if (i < powerLevel) socket.SetPowered(true);
                else socket.SetPowered(false);
            }
        }
        
       
    }

    public void SetDrainage(float percent){
        // Drainage shows on the highest powered socket; with powerLevel 3 it goes to sockets[2].
        // Without power nothing happens.
        if (powerLevel > 0) sockets[powerLevel - 1].SetDrainage(Mathf.Clamp01(percent));
    }

    public bool HasPower(){
        return powerLevel > 0;
    }

    public bool RemoveInventoryCrystal() {
        if (InventoryCrystals > 0) {
            InventoryCrystals--;
            // Counters read as x followed by the count, for example x4.
            crystalText.text = "x" + InventoryCrystals.ToString();
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// The Void wrappers can be wired as UnityEvent listeners; a failure becomes a fading,
    /// non-strong message.
    /// </summary>
    public void RemoveInventoryCrystalVoid() {
        if (!RemoveInventoryCrystal()) {
            failTextHandler.QueueMessage("You don't have any crystals in your inventory.", true, false);
        }
    }

    public bool AddInventoryCrystal() {
        InventoryCrystals++;
        // Looked up here as well, because pickups can arrive before Start has set crystalText.
        if (crystalText == null) {
            crystalText = Camera.main.transform.Find("UI").Find("CollectibleCrystals").Find("Counter").GetComponent<TextMeshProUGUI>();
        }
        crystalText.text = "x" + InventoryCrystals.ToString();
        return true;
    }
    
    public void AddInventoryCrystalVoid() {
        AddInventoryCrystal();
    }

    public bool RemoveInventoryScrap() {
        if (InventoryScrap > 0) {
            InventoryScrap--;
            if (scrapText == null) {
                scrapText = Camera.main.transform.Find("UI").Find("CollectibleScrap").Find("Counter").GetComponent<TextMeshProUGUI>();
            }
            scrapText.text = "x" + InventoryScrap.ToString();
            return true;
        } else {
            return false;
        }
    }

    public void RemoveInventoryScrapVoid() {
        if (!RemoveInventoryScrap()) {
            failTextHandler.QueueMessage("You don't have any metal scrap in your inventory.", true, false);
        }
    }

    public bool AddInventoryScrap() {
        InventoryScrap++;
        if (scrapText == null) {
            scrapText = Camera.main.transform.Find("UI").Find("CollectibleScrap").Find("Counter").GetComponent<TextMeshProUGUI>();
        }
        scrapText.text = "x" + InventoryScrap.ToString();
        return true;
    }

    public void AddInventoryScrapVoid() {
        AddInventoryScrap();
    }

    public bool UninstallSocket() {
        if (currentActiveSockets > 0) {
            // Removes the last installed socket, then clamps the counts. With 3 sockets, 3
            // crystals and 3 powered, the result is 2, 2 and 2.
            Socket socket = sockets[currentActiveSockets - 1];
            socket.SetPowered(false);
            socket.SetActive(false);
            socket.gameObject.SetActive(false);
            currentActiveSockets--;
            powerPotential = Mathf.Min(powerPotential, currentActiveSockets);
            powerLevel = Mathf.Min(powerLevel, powerPotential);
            return true;
        } else {
            return false;
        }
    }

    public void UninstallSocketVoid(){
        if (!UninstallSocket()) {
            failTextHandler.QueueMessage("You don't have any sockets to uninstall.", true, false); 
        }
    }

    public bool InstallSocket(){
        Debug.Log(currentActiveSockets);
        Debug.Log(maxSockets);
        if (currentActiveSockets < maxSockets) {
            // Shows the next free child and queues fades to empty and unpowered, so a reused
            // socket starts blank.
            Component component = transform.GetChild(currentActiveSockets);
            currentActiveSockets++;
            component.gameObject.SetActive(true);
            Socket socket = component.GetComponent<Socket>();
            socket.SetActive(false);
            socket.SetPowered(false);
            return true;
        } else {
            return false;
        }
    }

    public void InstallSocketVoid(){
        if (!InstallSocket()) {
            failTextHandler.QueueMessage("You already have the max sockets installed.", true, false);
        }
    }

    public void InstallSocketFromInventory(){
        // Scrap is spent first and added back if no socket slot is free, which leaves the counter
        // unchanged.
        if (RemoveInventoryScrap()) {
            if (!InstallSocket()) {
                failTextHandler.QueueMessage("You already have the max sockets installed.", true, false);
                //add the scrap back to inventory
                AddInventoryScrap();
            }
        } else {
            failTextHandler.QueueMessage("You don't have enough metal scrap.", true, false);
        }
    }

    public bool UninstallCrystal() {
        if (powerPotential > 0) {
            // Takes the crystal from the last filled socket, index powerPotential - 1. With 2
            // crystals, both powered, this empties child 1 and leaves 1 crystal and power 1.
            Socket socket = transform.GetChild(powerPotential - 1).GetComponent<Socket>();
            socket.SetPowered(false);
            socket.SetActive(false);
            powerPotential--;
            powerLevel = Mathf.Min(powerPotential, powerLevel);
            return true;
        } else {
            return false;
        }
    }

    public void UninstallCrystalVoid() {
        if (!UninstallCrystal()) {
            failTextHandler.QueueMessage("You don't have any crystals to uninstall.", true, false);
        }
    }

    public bool InstallCrystal(){
        // Searches only installed sockets and fills the first whose active flag is false.
        // Socket.SetActive sets that flag at once, so two calls in one frame fill two different
        // sockets. The new crystal stays unpowered until AddPower.
        for (int i = 0; i < currentActiveSockets; i++) {
            Socket socket = transform.GetChild(i).GetComponent<Socket>();
            if (!socket.active) {
                //install a crystal in this socket
                socket.SetActive(true);
                powerPotential++;
                return true;
            }
        }
       
        return false;
    }

    public void InstallCrystalVoid() {
        if (!InstallCrystal()) {
            failTextHandler.QueueMessage("You don't have any empty sockets to install a crystal.", true, false);
        }
    }

    public void InstallCrystalFromInventory(){
        // Same spend-then-refund order as InstallSocketFromInventory.
        if (RemoveInventoryCrystal()) {          
            if (!InstallCrystal()) {
                //No empty socket to install a crystal in.
                failTextHandler.QueueMessage("You don't have any empty sockets to install a crystal.", true, false);
                //add the crystal back to inventory
                AddInventoryCrystal();
            }
        } else {
             failTextHandler.QueueMessage("You don't have any crystals in your inventory.", true, false);
        }
    }

    public bool RemovePower() {
        if (powerLevel > 0) {
            // Unpowers the highest powered socket, index powerLevel - 1.
            Component component = transform.GetChild(powerLevel - 1);
            Socket socket = component.GetComponent<Socket>();
            socket.SetPowered(false);
            powerLevel--;
            return true;
        } else {
            return false;
        }
    }
    
    public bool AddPower() {
        // Powers the next crystal in order. With 2 crystals and power 1 this powers child 1, and a
        // further call fails.
        if (powerLevel < powerPotential) {
            Component component = transform.GetChild(powerLevel);
            Socket socket = component.GetComponent<Socket>();
            socket.SetPowered(true);
            powerLevel++;
            return true;
        } else {
            return false;
        }
    }

    // Update is called once per frame
    void Update()
    {
    
        // These keys call the bool methods directly, so a failure here shows no message.
        if (Input.GetKeyDown(KeyCode.U)) {
            UninstallSocket();
        }
        if (Input.GetKeyDown(KeyCode.I)) {
            InstallSocket();
        }
        if (Input.GetKeyDown(KeyCode.J)) {
            UninstallCrystal();
        }
        if (Input.GetKeyDown(KeyCode.K)) {
            InstallCrystal();
        }
        if (Input.GetKeyDown(KeyCode.N)) {
            RemovePower();
        }
        if (Input.GetKeyDown(KeyCode.M)) {
            AddPower();
        }
    }

}
