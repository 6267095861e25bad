/*
 * Shows queued messages one at a time in a TextMeshPro label. The head of messageQueue is the
 * message on screen. QueueMessage starts handleMessage only when the queue goes from empty to one
 * entry. Each coroutine dequeues its own message when done and starts the next, so one coroutine
 * runs at a time. CancelDialogue and the coroutine share messageComplete.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class TextHandler : MonoBehaviour
{
    public struct choice
    {
        public UnityEvent consequence;
    }
    public struct message {
        public string text;
        public bool fade;
        public bool strong;
        public List<choice> choices;
        public bool makeDroidSound;
    }

    private TextMeshProUGUI displayText;
    private Queue<message> messageQueue;
    /// <summary>
    /// Seconds left before the message can be dismissed; it keeps falling below zero, and fading
    /// uses it as alpha.
    /// </summary>
    float timer;
    bool messageComplete;

    Color originalColor;

    AudioSource source;
    SoundClipManager manager;

    // Start is called before the first frame update
    void Start()
    {
        messageQueue = new Queue<message>();
        displayText = GetComponent<TextMeshProUGUI>();
        originalColor = displayText.color;
        source = this.gameObject.AddComponent<AudioSource>();
        source.volume = 0.85f;
        manager = Camera.main.GetComponent<SoundClipManager>();
    }

    public void QueueMessage(string text, bool fade = false, bool strong = false, List<UnityEvent> consequences = null, bool makeDroidSound = false){
        message m = new message();
        // Event messages drop the seven-character <event> prefix and turn each ;-separated part
        // into a line ending in <br>. They need a non-null consequences list.
        if (text.StartsWith("<event>")) {
            text = text.Substring(7);
            m.text = "";
            foreach (string s in text.Split(';')) {
                m.text += s + "<br>";

            }
            m.choices = new List<choice>();
            // List order sets the key: the first consequence answers Alpha1, the second Alpha2,
            // and so on, since number-key codes are consecutive.
            foreach (UnityEvent consequence in consequences) {
                choice c = new choice();
                c.consequence = consequence;
                m.choices.Add(c);
            }
        } else{
            m.text = text;
        }
        m.fade = fade;
        m.strong = strong;
        m.makeDroidSound = makeDroidSound;
        messageQueue.Enqueue(m);
        if (messageQueue.Count == 1) {
            StartCoroutine(handleMessage(messageQueue.Peek()));
        }
    }

    /// <summary>
    /// Keeps only the head, which the coroutine is still showing and dequeues itself, and ends it
    /// on its next frame.
    /// </summary>
    public void CancelDialogue() {
        while (messageQueue.Count > 1) {
            messageQueue.Dequeue();
        }
        messageComplete = true;
    }

    private IEnumerator handleMessage(message m){
        //sound
        if (m.makeDroidSound) {
            // Int Random.Range excludes the maximum, so the pick is a valid index; DroidVocals
            // needs at least one clip.
            source.clip = manager.DroidVocals[Random.Range( 0, manager.DroidVocals.Length)];
            source.Play();
        }

        //text
        displayText.text = m.text;
        // Resets the alpha that an earlier fading message left at zero.
        displayText.color = originalColor;

        // Strong messages can be dismissed after one frame; others wait five seconds.
        timer = (m.strong) ? 0 : 5;
        messageComplete = false;
        while (!messageComplete) {
            
            //check for remaining messages in queue to skip this one
            if (!m.strong) {
                // Index 0 is this message; a strong message waiting behind a non-strong one ends
                // it early.
                message[] queued = messageQueue.ToArray();
                for (int i = 1; i < queued.Length; i++) {
                    if (queued[i].strong) {
                        messageComplete = true;
                        break;
                    }
                }
            }

            //Fade Text
            if (m.fade) {
                Color col = originalColor;
                // Alpha stays 1 until one second is left, then falls to 0. A fading message with
                // timer 5 fades over its last second and closes once timer drops below 0.
                col.a = Mathf.Clamp01(timer);
                displayText.color = col;
            }
            
            //adjust when player can continue reading
            if (timer < 0) {
                if (m.fade) {
                    messageComplete = true;
                } else {
                    if (m.choices != null) {
                        KeyCode key = KeyCode.Alpha1;
                        foreach (choice c in m.choices) {
                            if (Input.GetKeyDown(key)) {
                                c.consequence.Invoke();
                                messageComplete = true;
                            }
                            key++;
                        }
                    } else {
                        if (Input.GetKeyDown(KeyCode.E)) {
                            messageComplete = true;
                        }
                    }
                }
            }
            
            timer -= Time.deltaTime;
            yield return null;
        }
       
        
        messageQueue.Dequeue();

        //text
        displayText.text = "";
        
        if (messageQueue.Count > 0) {
            StartCoroutine(handleMessage(messageQueue.Peek()));
        }

        yield return null;
    }
}
